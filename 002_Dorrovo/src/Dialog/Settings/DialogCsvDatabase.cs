using System;
using System.Collections.Generic;
using System.Linq;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Serialization;

namespace Dorrovo.Dialog.Settings
{
    /// <summary>
    /// Single source of truth for dialog identities and their CSV asset references.
    /// Runtime loading is handled exclusively through <see cref="Assets.AssetProvider"/>.
    /// </summary>
    [Serializable]
    public sealed class AddressableDialogEntry
    {
        /// <summary>
        /// Must equal the id passed to DialogRepository.GetAsync. The first entry with a given id
        /// is the one loaded.
        /// </summary>
        public string DialogId;
        public AssetReference CsvAsset;
    }

    [CreateAssetMenu(
        fileName = "DialogCsvDatabase",
        menuName = "Static Data/DialogCsvDatabase",
        order = 400)]
    public sealed class DialogCsvDatabase : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = "DialogCsvDatabase";

        /// <summary>
        /// Editor path where CSV dialog assets are stored.
        /// </summary>
        [FolderPath]
        public string DialogsFolder = "Assets/Content/Dialogs";

        /// <summary>
        /// Order here is the load order used by DialogRepository.PreloadAllAsync.
        /// </summary>
        public List<AddressableDialogEntry> Dialogs = new();

        /// <summary>Synced from Dialogs on every OnValidate for Odin dropdown access.</summary>
        public List<string> OdinDialogIds = new();

        /// <summary>
        /// OdinDialogIds is rebuilt from Dialogs on each validate, so manual edits to it are
        /// overwritten. A null DialogId produces a null dropdown entry.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();

            // Odin dropdown IDs
            OdinDialogIds = Dialogs.Select(entry => entry.DialogId).ToList();
        }

        private void CollectAllDialogs()
        {
        }
    }

    /// <summary>
    /// Editor-only accessor for dialog IDs used by <c>[ValueDropdown]</c> attributes.
    /// Reads <see cref="DialogCsvDatabase.OdinDialogIds"/> synced on every validate.
    /// </summary>
    public static class OdinDialogIdProvider
    {
        private static readonly EditorScriptableObjectLoader<DialogCsvDatabase> Loader = new();

        /// <summary>
        /// Reads the asset's list on every access, so it reflects the last validate of the
        /// database.
        /// </summary>
        public static List<string> DialogIds =>
            Loader.GetAsset().OdinDialogIds;
    }
}
