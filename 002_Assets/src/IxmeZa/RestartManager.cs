using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxmeZa
{
    /// <summary>
    /// 게임을 처음 씬부터 다시 시작합니다.
    /// </summary>
    public static class RestartManager
    {
        // 재시작 전에 로그인해 있던 TOY 모듈. 있으면 StartSceneModule 이 TOY 를 강제로 다시 시작합니다.
        public static ToyModule toyModule;

        public static void Restart()
        {
            toyModule = GameSystem.FindModule<ToyModule>();

            var execution = Object.FindObjectOfType<InitialExecution>();
            if (execution != null)
            {
                Object.Destroy(execution.gameObject);
            }

            GameSystem.UnregisterAllModules();
            EntitySystem.Cleanup(true);
            GameSystem.Cleanup();

            SceneManager.LoadScene(0);
        }
    }
}
