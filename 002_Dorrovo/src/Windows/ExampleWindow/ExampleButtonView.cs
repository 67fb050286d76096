/*
 * A clickable button view bound to the example model. Setup stores the model and refreshes the
 * view. The root view calls UpdateView on each refresh. OnPointerClick receives UI clicks through
 * the event system's IPointerClickHandler.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dorrovo.Windows.ExampleWindow
{
    public sealed class ExampleButtonView : MonoBehaviour, IPointerClickHandler
    {
        public TMP_Text NameText;
        
        private ExampleWindowModel _model;
        
        public void Setup(ExampleWindowModel model)
        {
            _model = model;
            
            UpdateView();
        }

        public void UpdateView()
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
