// The start: plays Unity's part, building one scene from data and printing what the screens show.
using System;
using System.Collections.Generic;
using System.Linq;
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using Rentetor.Tools.Stats;
using Rentetor.Tools.ValueTarget;
using Rentetor.ValleLia.Abilities;
using Rentetor.ValleLia.Characteristics;
using Rentetor.ValleLia.Characters;
using Rentetor.ValleLia.Characters.UI;
using Rentetor.ValleLia.Weapons;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Values;
using static Scene;

UnityEngine.Random.InitState(7);

// Stats looks values up by the Characteristic asset itself, so these same two instances are reused
// as keys in every Stats asset below.
var health = Asset<Characteristic>("Health");
var movement = Asset<Characteristic>("Movement");
var commonStats = Asset<Stats>("CommonStats");
// Item appends a Key and Value pair to the dictionary's serialized pair list, which Fill created
// empty when Asset made the Stats; commonStats ends with Health 10 and Movement 4.
Item(commonStats, "_values._pairs", ("Key", health), ("Value", 10));
Item(commonStats, "_values._pairs", ("Key", movement), ("Value", 4));
var knightStats = Asset<Stats>("KnightStats");
// knightStats lists Health alone, at 14, and is passed below only as Sir Aldric's overridden
// stats.
Item(knightStats, "_values._pairs", ("Key", health), ("Value", 14));

CharacterSheet Sheet(string id, string displayName, string prefix, Stats overridden = null, string narrationId = null)
{
	new Sprite { name = prefix + "_portrait" }; // blank placeholder art, which Addressables finds by the portrait's address
	// Fields are set by their serialized names, and a dotted path such as
	// _localizedDisplayName._text walks into the nested object that Fill created. Sheets called
	// without overridden stats or a narration id get null for both, as Mira and Tobias do.
	return Asset<CharacterSheet>(id, ("_localizedDisplayName._text", displayName), ("_prefix", prefix), ("_commonStats", commonStats),
		("_overridenStats", overridden), ("_narrationId", narrationId), ("_portraitRef", new AssetReferenceAtlasedSprite($"Portraits/{prefix}_portrait.png")));
}

var roster = Asset<CharacterList>("Roster", ("_value", new List<CharacterSheet>
{
	Sheet("SirAldric", "Sir Aldric", "knight", knightStats, "Aldric"),
	Sheet("Mira", "Mira", "archer"),
	Sheet("Tobias", "Tobias", "mage"),
}));

Console.WriteLine("== Roster");
foreach (var sheet in roster.GetValue)
{
	Console.WriteLine($"{sheet.UniqueId} ({sheet.NarrationId}): {sheet.DisplayName}, health {sheet.GetValue(health, null)}, movement {sheet.GetValue(movement, null)}");
}
// The query differs from the id SirAldric in case and spacing and covers only its start; the
// boolean result is not read, and the next line prints the sheet that came back.
roster.TryGetSheetWeakId("sir ALD", out var found);
Console.WriteLine($"Loose id \"sir ALD\" finds {found.DisplayName}");

Console.WriteLine("== Overview");
var current = Asset<CharacterReference>("CurrentCharacter");
var hasCharacter = Asset<HasCharacterReferenceCondition>("HasCharacter", ("_reference", current));
// Printed before anything is registered in CurrentCharacter and again after the player's pick
// below, so the two lines show the condition before and after.
Console.WriteLine($"Has a character: {hasCharacter.IsValid()}");
var overview = new GameObject("Overview");
// Deactivating first matters: on an active GameObject, Component runs Awake and OnEnable before
// the reference, list and delay are set. SetActive(true) below then wakes the controller with its
// fields in place.
overview.SetActive(false);
Component<CharacterListOverviewStateController>(overview, ("_reference", current), ("_list", roster), ("_cycleDelay", new FloatValueRef(1f)));
overview.SetActive(true);
// Each cycle prints first and then runs two frames of 0.5 s, so one cycle spans 1 s, the same as
// the _cycleDelay given above; four cycles cover 4 s.
for (int cycle = 0; cycle < 4; cycle++)
{
	Console.WriteLine($"Overview shows {current.Object.DisplayName}");
	MonoBehaviour.RunFrame(0.5f);
	MonoBehaviour.RunFrame(0.5f);
}
var picked = roster.GetValue[1];
current.RegisterObject(picked, true);
// Four frames of 0.5 s make the 2 s named in the message below.
for (int frame = 0; frame < 4; frame++) MonoBehaviour.RunFrame(0.5f);
Console.WriteLine($"Player picks {picked.DisplayName}; after 2 s the overview still shows {current.Object.DisplayName}");
Console.WriteLine($"Has a character: {hasCharacter.IsValid()}");

Console.WriteLine("== Selection screen");
var selection = Asset<CharacterReference>("SelectedCharacter");
var rowPrefab = new GameObject("CharacterRow");
// The prefab stays inactive so that none of its behaviours runs Awake or OnEnable; Instantiate
// gives each clone the prefab's active state, so clones start inactive as well.
rowPrefab.SetActive(false);
// One LButton is shared: both the selector view and the row item below take it.
var rowButton = Component<LButton>(rowPrefab);
var (rowText, rowSelected) = (Component<RentetorText>(rowPrefab), Component<BoolTarget>(rowPrefab));
// Every component here refers to others on rowPrefab; when Instantiate clones the prefab, those
// references are remapped to the clone's own components, so each row gets its own button, text and
// selected flag.
var rowView = Component<CharacterSheetUI>(rowPrefab, ("_elements", new List<SelectableUiElement<CharacterSheet>>
{
	Component<CharacterSheetNameView>(rowPrefab, ("_text", rowText)),
	Component<CharacterSheetSelectorView>(rowPrefab, ("_selectedReference", selection), ("_button", rowButton), ("_isSelected", rowSelected)),
}));
var rowItem = Component<CharacterSelectorItem>(rowPrefab, ("_view", rowView), ("_button", rowButton));
var selectionScreen = new GameObject("SelectionScreen");
selectionScreen.SetActive(false);
// The path _pooler._prefab sets the prefab inside the pooler object that Fill created
// uninitialized for the selector.
Component<CharacterSelector>(selectionScreen, ("_selectedCharacter", selection), ("_availableCharacters", roster), ("_pooler._prefab", rowItem));
selectionScreen.SetActive(true);
// Reads the screen's direct children in child order; the prints and the click below treat them as
// the rows.
var rows = Enumerable.Range(0, selectionScreen.transform.childCount).Select(i => selectionScreen.transform.GetChild(i).gameObject).ToList();
foreach (var row in rows) Console.WriteLine($"Row: {row.GetComponent<RentetorText>().text}");
// Clicks the second row; the next lines print the selected sheet and each row's selected flag.
rows[1].GetComponent<LButton>().Click();
Console.WriteLine($"Click on the second row selects {selection.Object.DisplayName}");
foreach (var row in rows) Console.WriteLine($"Row {row.GetComponent<RentetorText>().text} selected: {row.GetComponent<BoolTarget>().Value}");
// The sheet selected here is the one every remaining step works with.
var selected = selection.Object;

Console.WriteLine("== Character sheet");
var sheetScreen = new GameObject("SheetScreen");
// Kept inactive until every card and view is set, for the same reason as the overview.
sheetScreen.SetActive(false);
(CharacterSheetUI, RentetorText) NameCard(CharacterReference reference, params SelectableUiElement<CharacterSheet>[] elements)
{
	// All cards live on the one sheetScreen GameObject, and GetComponent returns only the first
	// RentetorText there, so NameCard hands back its own text rather than leaving it to be looked
	// up. The name view goes after the given elements.
	var text = Component<RentetorText>(sheetScreen);
	var elementList = new List<SelectableUiElement<CharacterSheet>>(elements) { Component<CharacterSheetNameView>(sheetScreen, ("_text", text)) };
	return (Component<CharacterSheetUI>(sheetScreen, ("_reference", reference), ("_elements", elementList)), text);
}
// The previous and next cards get no reference of their own; they are given to the neighbours view
// as its _prev and _next.
var (previousCard, previousName) = NameCard(null);
var (nextCard, nextName) = NameCard(null);
// The neighbours view wraps around, as _cycle is true, and keeps its index in an IntTarget of its
// own.
var neighbours = Component<CharacterSheetListNextView>(sheetScreen, ("_list", roster), ("_index", Component<IntTarget>(sheetScreen)), ("_prev", previousCard), ("_next", nextCard), ("_cycle", true));
var healthStat = Asset<Statistic>("HealthStat");
var statTable = Asset<CharacterStatTable>("CharacterStats");
// Records each sheet's Health value under healthStat in the stat table that the stats view is
// given below.
foreach (var sheet in roster.GetValue) statTable.SetStat(sheet, healthStat, sheet.GetValue(health, null));
var (portrait, healthShown) = (Component<Image>(sheetScreen), Component<IntTarget>(sheetScreen));
// The selected-sheet card holds the neighbours view, the portrait and stats views and, last, its
// name view, and it follows the SelectedCharacter reference set by the click above.
var (_, sheetName) = NameCard(selection, neighbours,
	Component<CharacterSheetPortraitView>(sheetScreen, ("_image", portrait), ("_target", Component<SpriteTarget>(sheetScreen))),
	Component<CharacterSheetStatsView>(sheetScreen, ("_stats", statTable), ("_stat", healthStat), ("_target", healthShown)));
// One activation wakes every component on the screen, each with its fields already set.
sheetScreen.SetActive(true);
Console.WriteLine($"{sheetName.text} (previous {previousName.text}, next {nextName.text}), portrait {portrait.sprite.name}, health {healthShown.Value}");

Console.WriteLine("== Idle animation");
foreach (var sheet in roster.GetValue)
{
	var idle = new MsAnimation("Idle");
	idle.OrientedAnims.Add(new OrientedMsAnimation("front"));
	// Three front-facing frames per sheet, named from its prefix, as archer_idle_0 to
	// archer_idle_2 for Mira.
	for (int i = 0; i < 3; i++) idle.OrientedAnims[0].Sprites.Add(new Sprite { name = $"{sheet.Prefix}_idle_{i}" });
	// Table names join the prefix and CharacterAnimationsTable, as archerCharacterAnimationsTable
	// for Mira.
	Asset<CharacterAnimationsTable>(sheet.Prefix + "CharacterAnimationsTable", ("_character", sheet.UniqueId), ("_anims", new List<MsAnimation> { idle }));
}
var loading = roster.LoadAnimationTables();
// The loading is an enumerator; stepping it to its end here runs every step at once, with no
// frames in between.
while (loading.MoveNext()) { }
var stage = new GameObject("Stage");
stage.SetActive(false);
var spriteRenderer = Component<SpriteRenderer>(stage);
var animPlayer = Component<CharacterAnimPlayer>(stage, ("_renderer", spriteRenderer));
stage.SetActive(true);
var idleAnim = CharacterAnimationsTable.LoadAsync(selected.Prefix).WaitForCompletion().GetAnim("idle").GetOrientedAnim("front", true);
animPlayer.Loop(idleAnim, false);
animPlayer.InitTick();
// Each tick prints the sprite shown, then runs one frame of Tick.FrameDuration.
for (int tick = 0; tick < 4; tick++)
{
	Console.WriteLine($"Tick {tick}: {spriteRenderer.sprite.name}");
	MonoBehaviour.RunFrame(Rentetor.Tools.Tick.FrameDuration);
}
animPlayer.StopTick();

Console.WriteLine("== Starting kit 1");
List<Ability> Skills(params string[] ids) => ids.Select(id => Asset<Ability>(id)).ToList();
// Volley, then its upgrades PiercingVolley and ArrowRain, in that order; the same list becomes an
// ability chain later.
var volleyChain = Skills("Volley", "PiercingVolley", "ArrowRain");
var (bows, blades, knives) = (Asset<WeaponSystem>("Bow"), Asset<WeaponSystem>("Blade"), Asset<WeaponSystem>("Knife"));
List<WeaponSheet> Weapons(params (string id, WeaponSystem system)[] weapons) => weapons.Select(w => Asset<WeaponSheet>(w.id, ("_system", w.system))).ToList();
StartingKit Kit(string name, List<WeaponSheet> weapons, List<Ability> abilities) => new() { kitName = name, weapons = weapons, abilities = abilities };
// Besides the per-sheet kits: a common one with a Dagger of the Knife family and no abilities, and
// an empty debug one.
var configs = Asset<CharacterStartingConfigurationsTable>("StartingConfigurations",
	("_commonConfig", Kit("Common", Weapons(("Dagger", knives)), new List<Ability>())), ("_debugAdditionalConfig", Kit("Debug", new(), new())));
// The selected sheet's kits: Hunter with a Longbow and Volley only, Skirmisher with a Shortbow, a
// Sabre and Feint.
var kits = new List<StartingKit> { Kit("Hunter", Weapons(("Longbow", bows)), volleyChain.Take(1).ToList()), Kit("Skirmisher", Weapons(("Shortbow", bows), ("Sabre", blades)), Skills("Feint")) };
Item(configs, "_entries._pairs", ("Key", selected), ("Value", new CharacterStartingConfiguration { kits = kits }));
// Knife goes in the common list, Bow under the selected sheet and Blade under the Duelist ability,
// which neither kit holds.
var weaponMastery = Asset<WeaponMasteryTable>("WeaponMastery", ("_common", new List<WeaponSystem> { knives }));
Item(weaponMastery, "_sheets._pairs", ("Key", selected), ("Value", new List<WeaponSystem> { bows }));
Item(weaponMastery, "_abilities._pairs", ("Key", Asset<Ability>("Duelist")), ("Value", new List<WeaponSystem> { blades }));
var kit = configs.GetConfig(selected, 1);
Console.WriteLine($"{kit.kitName}: weapons {string.Join(", ", kit.weapons.Select(w => w.name))}; abilities {string.Join(", ", kit.abilities.Select(a => a.UniqueId))}");
foreach (var weapon in kit.weapons) Console.WriteLine($"{weapon.name} ({weapon.System.name}): {(weaponMastery.CanUse(weapon, selected, kit.abilities) ? "can use" : "cannot use")}");

Console.WriteLine("== Level-up choices at level 3");
var chains = Asset<AbilityDependencyChainsTable>("Chains");
// With Volley owned and PiercingVolley not, GetOffer on this chain returns PiercingVolley at level
// 2 with Volley as the upgraded step; GetLevel gives Volley 1, PiercingVolley 2 and ArrowRain 3.
Item(chains, "_chains", ("_abilities", volleyChain));
// Volley sits in the archery pool as well as heading its chain.
var archery = Asset<AbilityPool>("ArcheryPool", ("_abilities", Skills("QuickShot", "LongShot").Append(volleyChain[0]).ToList()));
var survival = Asset<AbilityPool>("SurvivalPool", ("_abilities", Skills("Camouflage", "Trapper")));
var mastery = Asset<AbilityPool>("MasteryPool", ("_abilities", Skills("Deadeye", "Windwalker")));
var levelThree = Asset<LevelAbilityPoolsOverride>("Level3", ("_level", 3), ("_pools", new List<AbilityPool> { mastery }));
var poolsTable = Asset<CharacterAbilityPoolsTable>("CharacterPools");
Item(poolsTable, "_entries._pairs", ("Key", selected), ("Value", Asset<AbilityPools>("MiraPools",
	("_pools", new List<AbilityPool> { archery, survival }), ("_overrides", new List<LevelAbilityPoolsOverride> { levelThree }))));
var owned = new List<Ability> { volleyChain[0] };
var choices = new List<LevelUpPick>();
poolsTable.GetAbilityPools(selected).FillChoices(3, owned, chains, 3, new Dictionary<AbilityPool, int>(),
	Asset<WeightModifierPerLevel>("LevelWeights"), new List<Ability>(), choices, out _);
Console.WriteLine($"{selected.DisplayName} owns {owned[0].UniqueId}");
foreach (var choice in choices) Console.WriteLine($"{choice.ability.UniqueId} from {choice.pool}{(choice.isOverride ? " (level 3 override)" : "")}");

Console.WriteLine("== Starting kit selector");
// Reads the selected sheet's configuration; its kits feed the kit list shown next.
configs.TryGetStartingConfiguration(selected, out var configuration);
var kitList = Asset<StartingKitList>("SelectedCharacterKits", ("_value", configuration.kits));
var kitSelection = Asset<StartingKitReference>("SelectedKit");
var kitRowPrefab = new GameObject("KitRow");
// Inactive while its components are set, as with the character row prefab.
kitRowPrefab.SetActive(false);
var kitRowItem = Component<StartingKitSelectorItem>(kitRowPrefab, ("_view", Component<StartingKitUI>(kitRowPrefab)), ("_button", Component<LButton>(kitRowPrefab)));
var kitScreen = new GameObject("KitScreen");
kitScreen.SetActive(false);
Component<StartingKitSelector>(kitScreen, ("_selected", kitSelection), ("_entries", kitList), ("_pooler._prefab", kitRowItem));
kitScreen.SetActive(true);
var kitRows = Enumerable.Range(0, kitScreen.transform.childCount).Select(i => kitScreen.transform.GetChild(i).gameObject).ToList();
foreach (var row in kitRows) Console.WriteLine($"Kit row: {row.GetComponent<StartingKitUI>().GetInstance().DisplayName}");
// Clicks the second kit row; the next line prints the kit it selected.
kitRows[1].GetComponent<LButton>().Click();
Console.WriteLine($"Click on the second kit selects {kitSelection.Object.DisplayName}");
