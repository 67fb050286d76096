/*
 * Editor-created asset that holds the character list CharacterRegistry indexes by id.
 */
using System.Collections.Generic;
using UnityEngine;
using Dorrovo.Utils.AutoSaveScriptableObjects;

namespace Dorrovo.Dialog.Characters
{
    [CreateAssetMenu(fileName = "DialogCharacterDatabase", menuName = "Static Data/DialogCharacterDatabase", order = 400)]
    public sealed class DialogCharacterDatabase : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = "DialogCharacterDatabase";

        /// <summary>
        /// The registry keeps the last entry when an id is listed more than once.
        /// </summary>
        public List<CharacterData> Characters = new List<CharacterData>();
    }
}
