using System;
using System.IO;

namespace Melvezo
{
	/// <summary>
	/// MessageSerializer 가 기본으로 쓰지 못하는 타입의 필드를 쓰고 읽는 루틴. Bootstrap 이 AssemblyCatalog 에서 찾아 등록합니다.
	/// </summary>
	public interface ITagSerializeRoutine
	{
		Type Type { get; }

		void Serialize(BinaryWriter writer, object value);

		object Deserialize(BinaryReader reader);
	}
}
