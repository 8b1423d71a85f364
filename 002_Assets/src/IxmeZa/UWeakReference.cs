namespace IxmeZa
{
	/// <summary>
	/// 유니티 오브젝트를 붙잡지 않는 참조. 대상이 수거되었거나 Destroy 되었으면 IsAlive 가 false.
	/// </summary>
	public class UWeakReference<T> : WeakReference<T> where T : UnityEngine.Object
	{
		public UWeakReference(T target)
			: base(target)
		{
		}

		public override bool IsAlive
		{
			get { return Target != null; }
		}
	}
}
