namespace Melvezo
{
	public partial class ModuleTag
	{
		// 등록할 모듈 타입의 이름 (전체 이름 또는 이름). 비어 있으면 아무것도 등록하지 않습니다.
		public string ModuleName;
	}
}
