namespace IxmeZa
{
	/// <summary>
	/// 대상을 붙잡지 않는 참조. 대상이 수거되면 IsAlive 가 false, Target 이 null.
	/// </summary>
	public class WeakReference<T> where T : class
	{
		private readonly System.WeakReference reference;

		public WeakReference(T target)
		{
			reference = new System.WeakReference(target);
		}

		public virtual bool IsAlive
		{
			get { return reference.IsAlive; }
		}

		public T Target
		{
			get { return reference.Target as T; }
		}
	}
}
