/*
 * Forwards any reference-type object and an optional filter to GameSystem's register and
 * unregister calls, so objects outside modules can join or leave handler dispatch.
 */
using Melvezo;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 모듈이 아닌 연출 객체의 [Handler] 등록/해제
    /// </summary>
    public static class Handlers
    {
        public static void Add<T>(T obj, object filter = null) where T : class
        {
            GameSystem.RegisterObject(obj, filter);
        }

        public static void Remove<T>(T obj, object filter = null) where T : class
        {
            GameSystem.UnregisterObject(obj, filter);
        }
    }
}
