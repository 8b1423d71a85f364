using UnityEngine;


namespace Melvezo
{
    // OnGUI()을 이용해서 제작한 간단한 Log 윈도우.
    // OnGUI()의 부하때문에 모바일등 저성능 장비에선 추천하지 않는다.

    [AddComponentMenu("SUF/UI/OnGUILogView")]
    public partial class OnGUILogView : MonoBehaviour
    {
        void Awake()
        {

        }


        void Start()
        {


        }


        void Update()
        {
            // DisplayKey 키를 이용해서 로그 윈도우를 on/off 시키도록 한다.
            if (Input.GetKeyDown(DisplayKey))
            {
                DisplayWindow = !DisplayWindow;
            }
        }


        void LateUpdate()
        {

        }


        void FixedUpdate()
        {

        }


        void OnGUI()
        {
            // 로그 윈도우를 보기로 하지 않았다면 무시한다.
            if (DisplayWindow == false)
                return;

            // 로그 윈도우 크기가 제대로 설정되지 않았으면 무시
            if (LogWindowWidth <= 0 || LogWindowHeight <= 0)
                return;

            Rect r = new Rect(LogWindowPosX, LogWindowPosY,
                LogWindowWidth, LogWindowHeight);

            GUI.Window(1, r, LogWindow_Function, string.Empty);
        }


        void OnDestroy()
        {

        }



        // Log 윈도우 표시를 위한 콜백
        private void LogWindow_Function(int id)
        {
            if (storage == null)
            {
                // Looked up lazily and retried on every draw until the storage output exists.
                storage = GameSystem.Logger.FindOutput<StorageLogOutput>();

                if (storage == null)
                    return;
            }

            // Integer division drops a partial line, e.g. height 300, margin 10, text height 20
            // gives (300 - 20) / 20 = 14 lines.
            int max_clipped_line = (LogWindowHeight - (WindowMargin * 2)) / TextHeight;

            if (max_clipped_line <= 0)
                return;

            for (int i = 0; i < max_clipped_line && i < storage.Entries.Count; ++i)
            {
                StorageLogOutput.LogEntry entry = storage.Entries.GetLatestLine(i);

                // Entry 0 is the newest and sits at the bottom, with older entries stacking
                // upward. With the numbers above, i = 0 gives y = 270 and i = 1 gives y = 250.
                int y = LogWindowHeight - WindowMargin - (TextHeight * (i + 1));
                GUI.Label(new Rect(WindowMargin, y, LogWindowWidth - WindowMargin * 2, TextHeight),
                    entry.Log);
            }
        }
    }

}
