using System;
using Melvezo;

namespace ClientMV
{
	/// <summary>
	/// 지금 레벨의 레벨업 팝업(언락된 기능 포함)을 띄웁니다 (UserLevelDataModule 이 받습니다)
	/// </summary>
	public class LevelUpPopupMessage : MessageBase
	{
		public bool UseTopmostLayer;
		/// <summary>
		/// Callback run when the popup's close button is clicked.
		/// </summary>
		public Action OnClickClose;
	}
}
