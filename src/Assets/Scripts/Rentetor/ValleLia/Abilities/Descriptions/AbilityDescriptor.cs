using UnityEngine;

namespace Rentetor.ValleLia.Abilities.Descriptions
{
	/// <summary> One source of ability tooltips: it answers only for the abilities it knows. </summary>
	public abstract class AbilityDescriptor : ScriptableObject
	{
		public abstract bool TryGetDescription(Ability ability, out AbilityDescription description);
		public abstract bool TryGetType(Ability ability, out AbilityType type);
	}

	public class AbilityDescription
	{
		public AbilityDescription(string text) { Text = text; }

		public string Text { get; }
	}

	/// <summary> An ability's category tag, in a full form and a short link form. </summary>
	public class AbilityType
	{
		public AbilityType(string fullFormat, string shortFormat)
		{
			FullFormat = fullFormat;
			ShortFormat = shortFormat;
		}

		public string FullFormat { get; }
		public string ShortFormat { get; }
	}

	/// <summary> Marks designer text whose [Keyword] tags become glossary links. </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class ContextualizedTextAttribute : PropertyAttribute { }
}
