// Stand-in for the studio toolkit's Rentetor.Tools.Localization over SmartFormat; the localized strings stand in for Unity Localization with one locale.
using System;
using System.Collections.Generic;
using SmartFormat;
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
		private static readonly SmartFormatter Formatter = new SmartFormatter(new SmartSettings
			{
				Formatter = new FormatterSettings { ErrorAction = FormatErrorAction.Ignore },
				Parser = new ParserSettings { ErrorAction = ParseErrorAction.Ignore }
			})
			.AddExtensions(new DictionarySource())
			.AddExtensions(new DefaultFormatter())
			.InsertExtension(0, new LocalizableFormatter());

		/// <summary> Replaces each {Name} placeholder by the argument of that name; an ILocalizable argument writes itself. </summary>
		public static string LFormatSmart<TValue>(this string format, IDictionary<string, TValue> args) => Formatter.Format(format, args);

		private sealed class LocalizableFormatter : SmartFormat.Core.Extensions.IFormatter
		{
			public string Name { get; set; } = "localizable";
			public bool CanAutoDetect { get; set; } = true;

			public bool TryEvaluateFormat(SmartFormat.Core.Extensions.IFormattingInfo formattingInfo)
			{
				if (formattingInfo.CurrentValue is not ILocalizable localizable) return false;
				localizable.WriteLocalization(new Writer(formattingInfo));
				return true;
			}
		}

		private sealed class Writer : IUnityFormattingInfo
		{
			private readonly SmartFormat.Core.Extensions.IFormattingInfo _info;

			public Writer(SmartFormat.Core.Extensions.IFormattingInfo info) { _info = info; }

			public void Write(string text)
			{
				if (text != null) _info.Write(text);
			}
		}
	}
}

namespace Rentetor.Tools.Localization
{
	public class LocalizeStringValueTarget : ValueTarget.ValueTarget<LocalizedStringHandler> { }
}
