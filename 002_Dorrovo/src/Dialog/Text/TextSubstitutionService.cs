using System;
using System.Text.RegularExpressions;
using Dorrovo.Items;

namespace Dorrovo.Dialog.Text
{
    /// <summary>
    /// Resolves placeholders in dialog text at display time.
    /// Supported placeholders:
    ///   {item:ItemId}  → replaced with the item's DisplayName from ItemStaticData
    /// </summary>
    public sealed class TextSubstitutionService
    {
        /// <summary>
        /// The capture needs at least one character, so "{item:}" is left untouched. Example: "Take
        /// {item:key}" becomes "Take " followed by that item's DisplayName.
        /// </summary>
        private static readonly Regex ItemPattern =
            new(@"\{item:([^}]+)\}", RegexOptions.Compiled);

        private readonly ItemStaticDataProvider _itemStaticDataProvider;

        public TextSubstitutionService(ItemStaticDataProvider itemStaticDataProvider)
        {
            _itemStaticDataProvider = itemStaticDataProvider;
        }

        public string Substitute(string text)
        {
            // A cheap substring check skips the regex when there is no item placeholder. Null and
            // empty text come back unchanged.
            if (string.IsNullOrEmpty(text) || !text.Contains("{item:"))
                return text;

            return ItemPattern.Replace(text, match =>
            {
                var itemId = match.Groups[1].Value;
                return _itemStaticDataProvider.TryGetItem(itemId, out var itemData)
                    ? itemData.DisplayName
                    : itemId; // fall back to raw id if item not found
            });
        }
    }
}
