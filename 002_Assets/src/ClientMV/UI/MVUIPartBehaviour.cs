using IxmeZa;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
    /// <summary>
    /// 화면의 한 부분(뷰). Awake 때 [SceneObject] 를 채우고 [Injection] 과 [Handler] 를 등록하며, OnDestroy 때 풉니다.
    /// </summary>
    public class MVUIPartBehaviour : MonoBehaviour
    {
        private readonly InjectionHelper injectionHelper = new InjectionHelper();

        protected virtual void Awake()
        {
            // object 로 넘겨 파생 타입의 [SceneObject] 까지 채웁니다.
            injectionHelper.Fill((object)this);
            GameSystem.RegisterObject(this);
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void LateUpdate()
        {
        }

        protected virtual void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
            injectionHelper.Clear((object)this);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
