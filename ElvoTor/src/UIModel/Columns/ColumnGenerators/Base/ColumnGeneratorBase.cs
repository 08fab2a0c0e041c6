using Telerik.Windows.Controls.GridView;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Languages.Interfaces;

namespace ElvoTor.UIModel.Columns.ColumnGenerators.Base
{
	/// <summary>
	/// Shared base for the column generators. It gives subclasses lazy access to the language
	/// manager used for column headers.
	/// </summary>
	public class ColumnGeneratorBase
	{
		/// <summary>
		/// Cell kind named by the generators whose columns show plain text.
		/// </summary>
		protected const string TextBoxItem = "TextBoxItem";

		/// <summary>
		/// Cell kind named by the generators whose columns show a check box.
		/// </summary>
		protected const string CheckBoxItem = "CheckBoxItem";

		/// <summary>
		/// Resolved from the ServiceLocator on first access and cached afterwards. This lets
		/// generators be constructed before the service is registered.
		/// </summary>
		protected ILanguageManager LanguageManager
		{
			get
			{
				if (languageManager == null)
				{
					this.languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
				}

				return this.languageManager;
			}
		}
		private ILanguageManager languageManager;

		public ColumnGeneratorBase()
		{
		
		}
	}
}
