using System.Threading;
using UnityEngine;

namespace Melvezo
{
	public class Persistence
	{
		//------------------------------------------------------------
		//	Messages
		//------------------------------------------------------------
		public class Save : RequestBase
		{
			public object Target;
		}

		public class Load : RequestBase
		{
		}
	}

	/// <summary> 타입과 상관없이 데이터의 저장/복귀 전달을 도와주는 객체 </summary>
	/// <remarks>
	/// '대상'이 변경됨을 이 메시지를 수신하는 객체들에게 알린다.
	/// '대상'을 참조중인 객체는 저장기능을 수행해야하고,
	/// 서버객체(등록된 서버 하나)는 '대상'을 데이터베이스에 저장할 수 있다.
	/// 
	/// (2014.07.08)
	/// 
	/// 메시지를 뿌려 여러객체들이 identity로 구별해서 처리한다는 의도였는데,
	/// 업무용 객체에서 메시지 발신과 수신을 모두 담당해주는 바람에 큰 의미가 없게 되어버렸다.
	/// 1인용 프로젝트이므로 그냥 필요에 따라 업무객체에 public 함수로 추가만 한다. 불편하지만..
	/// 게임의 구조가 바뀌면 다시 이를 위해 구조를 수정할 수 있다.
	/// 
	/// 2015.08.09
	/// 
	/// 현재는 Persistence 메시지가 사용되지 않는다.
	/// 하지만 언젠간 세이브 파일 규격에 대한 업데이트가 이루어질테고 그때는 이러한 방식의 세이브가 사용될 것이다.
	/// </remarks>
	public class PersistenceSystem
	{
		//------------------------------------------------------------
		//	Messages
		//------------------------------------------------------------
		public class TerminateCall : MessageBase
		{
		}

		//------------------------------------------------------------
		//	Structures
		//------------------------------------------------------------
		public class Setting
		{
			public long KeySeed;
		}

		/// <summary>
		/// Shared by all callers; Initialize seeds it once.
		/// </summary>
		public static IdKeyGenerator KeyGen = new IdKeyGenerator();

		public static bool				IsInitialized		{ get; private set; }

		public static bool Initialize(Setting setting)
		{
			// A second call returns false and leaves the KeyGen seed as first set.
			if ( IsInitialized ) return false;

			KeyGen.SetSeed(setting.KeySeed);

			IsInitialized = true;
			return true;
		}

		public static bool RequestTerminate()
		{
			// Only reports whether the system is initialized; it changes no state.
			if ( !IsInitialized ) return false;

			return true;
		}

		public static void Terminate()
		{
			// 만일 시스템이 종료과정을 진행하지 않고 있다면
			if ( !RequestTerminate() ) return;

			// Cleanup clears IsInitialized, which the wait loop below polls.
			Cleanup();

			float timeoutStart = TimeEx.RealtimeSinceStartup;

			// Waits at most about 3 seconds of real time; Sleep(0) only yields the rest of the
			// time slice.
			while ( IsInitialized )
			{
				float timeoutCheck = TimeEx.RealtimeSinceStartup;
				if ( timeoutCheck - timeoutStart > 3.0f )
				{
					break;
				}

				Thread.Sleep(0);
			}
		}

		private static void Cleanup()
		{
			IsInitialized = false;
		}
	}
}
