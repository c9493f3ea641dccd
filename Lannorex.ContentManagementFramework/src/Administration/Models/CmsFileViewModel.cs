namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// Модель для диалога выбора файлов
	/// </summary>
	public class CmsFileViewModel
	{
		private string _dialogFor;

		/// <summary>
		/// Имя функции открытия диалога
		/// </summary>
		public string DialogFor
		{
			get
			{
				// DialogFor must be set before reading. The value is lowercased, so "Logo" gives
				// "showFileDialog_logo".
				return string.Format("showFileDialog_{0}", this._dialogFor.ToLowerInvariant());
			}
			set
			{
				this._dialogFor = value;
			}
		}

		/// <summary>
		/// ID DOM-элемента, в который будет вставлено выбранное в диалоге значение
		/// </summary>
		public string TargetId { get; set; }

		public int? CurrentPageId { get; set; }

		public CmsFileViewModel()
		{

		}
	}
}
