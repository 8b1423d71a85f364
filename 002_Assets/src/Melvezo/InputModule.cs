using System;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 키보드 입력을 프레임마다 살펴, 이번 프레임에 눌린 키마다 KeyDowned 를 그 KeyCode 를 filter 로 디스패치합니다.
	/// 받는 쪽은 [Handler(KeyCode.F12)] 처럼 키로 골라 받습니다.
	/// </summary>
	public class InputModule : Module
	{
		public class KeyDowned : MessageBase
		{
			public KeyCode Key;
		}

		private static readonly KeyCode[] keys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

		public override void Update()
		{
			if (Input.anyKeyDown == false)
				return;

			foreach (var key in keys)
			{
				if (Input.GetKeyDown(key))
					new KeyDowned { Key = key }.Dispatch(key);
			}
		}
	}
}
