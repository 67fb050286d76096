/*
 * Builds an id-to-character lookup from the database once, at construction, and answers lookups by
 * id. Entries added to the database later are not seen.
 */
using System.Collections.Generic;

namespace Dorrovo.Dialog.Characters
{
    public sealed class CharacterRegistry
    {
        private readonly Dictionary<string, CharacterData> _characters;

        public CharacterRegistry(DialogCharacterDatabase settings)
        {
            _characters = new Dictionary<string, CharacterData>(settings.Characters.Count);
            foreach (var c in settings.Characters)
            {
                // Indexer assignment keeps the later entry when an id repeats instead of throwing.
                // A null id throws.
                _characters[c.CharacterId] = c;
            }
        }

        public bool TryGetCharacter(string characterId, out CharacterData character)
        {
            return _characters.TryGetValue(characterId, out character);
        }
    }
}
