using System.Collections.Generic;
using Dorrovo.LoggerModule;
using Dorrovo.SaveLoad.Core;
using Dorrovo.SaveLoad.Data;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using Dorrovo.Utils.Extensions;
using Dorrovo.Utils.Zenject;
using UnityEngine;
using Zenject;

namespace Dorrovo.SaveLoad.EditorSaves
{
    /// <summary>
    /// An editor asset holding a list of named save snapshots. As an AutoSaveScriptableObject,
    /// edits made outside play mode trigger a delayed AssetDatabase save.
    /// </summary>
    [CreateAssetMenu(fileName = "EditorSaves", menuName = "Static Data/EditorSaves", order = 500)]
    public sealed class EditorSaves : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(EditorSaves);

        public List<EditorSaveDataV1> Saves = new();

        private void Save()
        {
        }
    }
}
