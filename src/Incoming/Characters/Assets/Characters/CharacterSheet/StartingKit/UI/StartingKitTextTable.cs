/*
 * Builds a lookup key for a starting kit's display text and resolves it through the inherited
 * IdTextTable lookup. The key comes from the serialized _idFormat, filled in from a dictionary of
 * named values: the sheet's EditorName, the kit name, and the kit's index for that sheet as given
 * by the configurations table.
 */
using Rentetor.Tools;
using Rentetor.Tools.Localization;
using Rentetor.Tools.Tables;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    /// <summary>
    /// Manage the display name of starting kits using character table and preselected naming mask.
    /// </summary>
    [CreateAssetMenu(fileName = "StartingKitTextTable.textTable.asset", menuName = "ValleLia/Characters/StartingKit/StartingKitTextTable")]
    public class StartingKitTextTable : IdTextTable
    {
        private const string SmartCharacter  = "Character";
        private const string SmartName       = "Name";
        private const string SmartIndex      = "Index";

        [SerializeField]
        private CharacterStartingConfigurationsTable _configs;
        [SerializeField]
        private string _idFormat = "{Character}[{Index}]";
        private const string SmartInfo = "{Name}{Character}{+Index}";

        public bool TryGetValue(CharacterSheet sheet, StartingKit kit, out LocalizedStringHandler text)
        {
            // With no kit, no key can be built, so the fallback lookup is used with an empty key.
            if (kit == null)
            {
                return TryGetFallBack(string.Empty, out text);
            }

            using var pooled = PoolableDictionary<string, object>.Pool(out var formatDico);
            
            // The index stays -1 when there is no sheet. It may also stay -1 when the
            // configurations table cannot place the kit, because the return value of
            // TryGetStartingKitIndex is ignored.
            var index = -1;
            if (sheet.IsNotNull())
            {
                _configs.TryGetStartingKitIndex(sheet, kit, out index);
                formatDico[SmartCharacter] = sheet.EditorName;
            }
            else
            {
                // Without a sheet, the Character value is an empty string rather than missing, so
                // the format still has a value for that name.
                formatDico[SmartCharacter]     = string.Empty;
            }
            formatDico[SmartName]          = kit?.kitName;
            formatDico[SmartIndex]         = index;
            
            // The dictionary supplies the named values for _idFormat. For example, with the
            // default format, a sheet whose EditorName is Hero and a kit at index 2 yield the key
            // Hero[2].
            string displayNameKey = _idFormat.LFormatSmart(formatDico);

            return TryGetValue(displayNameKey, out text);
        }
    }
}
