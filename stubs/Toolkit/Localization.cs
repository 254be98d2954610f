// Stand-in for the studio toolkit's Rentetor.Tools.Localization over SmartFormat; the localized strings stand in for Unity Localization with one locale.
using System;
using System.Collections.Generic;
using SmartFormat;
using SmartFormat.Core.Extensions;
using SmartFormat.Core.Settings;
using SmartFormat.Extensions;
using UnityEngine;
using IUnityFormattingInfo = UnityEngine.Localization.SmartFormat.Core.Extensions.IFormattingInfo;

namespace Rentetor.Tools.Localization
{
	/// <summary> A localized string: its text in the one locale of the stand-in, null when none is set. </summary>
	[Serializable]
	public class LocalizedStringHandler
	{
		[SerializeField] private string _text;

		public string GetLocalizedString(bool fallback) => string.IsNullOrEmpty(_text) ? null : _text;
	}

	public interface ILocalizable
	{
		void WriteLocalization(IUnityFormattingInfo formattingInfo);
	}

	public static class LocalizationExtensions
	{
		private static readonly List<ISource> Sources = new();

		private static readonly SmartFormatter Formatter = new SmartFormatter(new SmartSettings
			{
				Formatter = new FormatterSettings { ErrorAction = FormatErrorAction.Ignore },
				Parser = new ParserSettings { ErrorAction = ParseErrorAction.Ignore }
			})
			.AddExtensions(new DictionarySource(), new RegisteredSources())
			.AddExtensions(new DefaultFormatter())
			.InsertExtension(0, new LocalizableFormatter());

		/// <summary> Adds a smart-string source to the formatter, as Unity's localization settings do with theirs. </summary>
		public static void RegisterSource(ISource source) => Sources.Add(source);

		/// <summary> Replaces each {Name} placeholder by the argument of that name; an ILocalizable argument writes itself. </summary>
		public static string LFormatSmart<TValue>(this string format, IDictionary<string, TValue> args) => Formatter.Format(format, args);

		/// <summary> Asks every registered source, in the order registered. </summary>
		private sealed class RegisteredSources : ISource
		{
			public bool TryEvaluateSelector(ISelectorInfo selectorInfo) => Sources.Exists(source => source.TryEvaluateSelector(selectorInfo));
		}

		private sealed class LocalizableFormatter : IFormatter
		{
			public string Name { get; set; } = "localizable";
			public bool CanAutoDetect { get; set; } = true;

			public bool TryEvaluateFormat(IFormattingInfo formattingInfo)
			{
				if (formattingInfo.CurrentValue is not ILocalizable localizable) return false;
				localizable.WriteLocalization(new Writer(formattingInfo));
				return true;
			}
		}

		private sealed class Writer : IUnityFormattingInfo
		{
			private readonly IFormattingInfo _info;

			public Writer(IFormattingInfo info) { _info = info; }

			public void Write(string text)
			{
				if (text != null) _info.Write(text);
			}
		}
	}

	public interface ILocalizationId { }

	/// <summary> A persistent variable of a localized string, holding a value. </summary>
	[Serializable]
	public class UpdateableVariable<T>
	{
		[SerializeField] private T _value;

		public T Value { get => _value; set => _value = value; }
	}

	/// <summary> Names one variable of a localized string and holds it. </summary>
	[Serializable]
	public class LocalizeStringVariable
	{
		public object Variable { get; internal set; }
	}

	public static class LocalizeStringVariableExtensions
	{
		public static TVariable SafeGetVariable<TVariable>(this LocalizeStringVariable variable) where TVariable : class => variable?.Variable as TVariable;

		public static void SafeSetPersistentVariable(this LocalizeStringVariable variable, object value)
		{
			if (variable != null) variable.Variable = value;
		}
	}

	public class LocalizeStringValueTarget : ValueTarget.ValueTarget<LocalizedStringHandler> { }
}

namespace Rentetor.Tools
{
	/// <summary> A smart-string source: the selector it is named by gives the table's text for the item being formatted. </summary>
	[Serializable]
	public class TextTableSource<TItem, TTable> : SmartFormat.Core.Extensions.ISource where TTable : Tables.Generic.AssetTable<TItem, Localization.LocalizedStringHandler>
	{
		[SerializeField] private string _selector;
		[SerializeField] private TTable _table;

		public bool TryEvaluateSelector(SmartFormat.Core.Extensions.ISelectorInfo selectorInfo)
		{
			if (selectorInfo.CurrentValue is not TItem item || selectorInfo.SelectorText != _selector || !_table.TryGetValue(item, out var text)) return false;
			selectorInfo.Result = text.GetLocalizedString(false);
			return true;
		}
	}
}
