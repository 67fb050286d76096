/*
 * Labels one save slot button with the model's slot text and sends its click to the model with
 * that slot's index.
 */
using Dorrovo.Windows.SettingsWindow;
using UnityEngine;

namespace Dorrovo.Windows.SelectSaveSlotWindow
{
    public sealed class SaveSlotButtonView : MonoBehaviour
    {
        public SettingsButtonView Button;

        public void Setup(SelectSaveSlotWindowModel model, int slotIndex)
        {
            string slotInfo = model.GetSlotLabel(slotIndex);
            Button.Setup(slotInfo, () => model.OnSlotClick(slotIndex));
        }
    }
}
