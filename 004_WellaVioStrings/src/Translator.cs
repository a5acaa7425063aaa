/*
 * Maps between resource keys and their texts in both directions. SetTranslations fills a shared
 * static list of reversed pairs, which GetChave searches, while Translate asks the resource
 * manager directly and strips symbols first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace WellaVio.Strings
{
	public class Translator
	{
		/// <summary>
		/// Stays null until SetTranslations runs; GetChave then returns its input unchanged.
		/// </summary>
		private static List<InfoTranslation> _traducoes;

		public static List<InfoTranslation> Traducoes
		{
			get { return _traducoes; }
		}

		public static void SetTranslations()
		{
			_traducoes = new List<InfoTranslation>();
			var resourceSet = bgResources
				.ResourceManager
				.GetResourceSet(
					CultureInfo.CurrentUICulture,
					true,
					true);

			foreach (DictionaryEntry de in resourceSet)
			{
				// Key takes the resource text and Value the resource name, so lookups go from text
				// to name.
				_traducoes.Add(
					new InfoTranslation
					{
						Key = de.Value.ToString(),
						Value = de.Key.ToString()
					});
			}
		}

		public static string GetChave(string traducao)
		{
			if (Traducoes == null)
				return traducao;

			var item = Traducoes.Find(p => p.Key == traducao);
			return item != null ? item.Value : traducao;
		}
		public static string Translate(string key, bool removecaracteres = true)
		{
			var traducaoString =
				bgResources
					.ResourceManager
					.GetString(
						!removecaracteres ? key : RemoveSpecialCaracters(key),
						bgResources.Culture);

			return traducaoString ?? key;
		}

		/// <summary>
		/// For example, "Data (dd/mm)" becomes "Dataddmm)", since ")" is not stripped.
		/// </summary>
		public static string RemoveSpecialCaracters(string s)
		{
			return s
				.Replace("/", "")
				.Replace(@"\", "")
				.Replace(".", "")
				.Replace("(", "")
				.Replace(" ", "")
				.Replace("-", "")
				.Replace("<", "")
				.Replace(">", "");
		}
	}
}
