/*
 * A named save snapshot kept in an editor asset. Its Load button resolves GameLoader from the
 * editor context and loads the stored data, logging an error when no loader can be resolved.
 */
using System;
using Dorrovo.LoggerModule;
using Dorrovo.SaveLoad.Core;
using Dorrovo.SaveLoad.Data;
using Dorrovo.Utils.Extensions;
using Dorrovo.Utils.Zenject;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace Dorrovo.SaveLoad.EditorSaves
{
    [Serializable]
    public sealed class EditorSaveDataV1
    {
        public string SaveName = string.Empty;

        public RootSaveDataV1 SaveData;

        public override string ToString()
        {
            // A null SaveData shows as "Empty save", and a null name shows as an empty string.
            if (SaveData == null)
            {
                return "Empty save";
            }

            return SaveName ?? "";
        }

        /// <summary>
        /// SaveData is passed on as it is, and GameLoader.LoadGame reads its Dialog, so loading an
        /// empty entry reaches it with null.
        /// </summary>
        [Button]
        public void Load()
        {
            if (EditorContextResolver.TryResolve(out GameLoader gameLoader))
            {
                gameLoader.LoadGame(SaveData);
            }
            else
            {
                LogProvider.LogError("Failed to resolve GameLoader for loading save");
            }
        }
    }
}
