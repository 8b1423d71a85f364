/*
 * Runs the comics pages as a small state machine. OnRegistered collects every ComicsPage under
 * ComicsBook, including inactive ones, initializes and hides each one, then plays page 0. While a
 * page is Playing, a click forwards to the page; once it is Waiting, a click, the MoveToNextPage
 * graph handler, or a page that does not use touch asks for a transition. The transition's
 * completion callback plays the next page. Leaving the last page, or having no pages, calls End.
 */
using System.Collections.Generic;
using Melvezo;
using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 만화 장면 모듈 (장면의 ModuleSetup 이 등록). ComicsBook 의 페이지(ComicsPage)를 차례로 재생하고, 다 본 페이지는
    /// 터치로 (UseTouchToNext 가 꺼진 페이지는 자동으로) ComicsTransitionModule 의 전환을 거쳐 다음 페이지로 넘깁니다.
    /// 마지막 페이지를 넘기면 MVStateModule 이 받은 만화(ComicsToShow)의 NextAction 을, 없으면 월드맵을 엽니다.
    /// </summary>
    public class ComicsMainModule : Module
    {
        [Injection]
        private MVStateModule stateModule;

        private readonly List<ComicsPage> pages = new List<ComicsPage>();
        private int pageIndex;
        /// <summary>
        /// None before start and after End; Playing, Waiting and Transiting otherwise.
        /// </summary>
        private ComicsPageState state = ComicsPageState.None;

        private ComicsPage CurrentPage
        {
            get { return pages[pageIndex]; }
        }

        public override void OnRegistered()
        {
            // The true argument also finds inactive pages, which are then hidden until played.
            pages.AddRange(GameObjectEx.Find<RectTransform>("Root/ComicsCanvas/ComicsBook").GetComponentsInChildren<ComicsPage>(true));
            foreach (ComicsPage page in pages)
            {
                page.Initialize();
                page.SetActive(false);
            }

            PlayPage(0);
        }

        public override void Update()
        {
            // Only the frame the primary button goes down counts, so holding it does not repeat.
            if (Input.GetMouseButtonDown(0) == false)
                return;

            if (state == ComicsPageState.Playing)
                CurrentPage.OnNext();
            else if (state == ComicsPageState.Waiting)
                MoveToNextPage();
        }

        [Handler("MoveToNextPage")]
        private void OnMoveToNextPage(OnGraphStartMessage msg)
        {
            MoveToNextPage();
        }

        private void PlayPage(int index)
        {
            // With no pages, PlayPage(0) ends at once instead of indexing an empty list.
            if (index >= pages.Count)
            {
                End();
                return;
            }

            pageIndex = index;
            CurrentPage.SetActive(true);
            CurrentPage.PreparePlay(false);
            state = ComicsPageState.Playing;
            CurrentPage.Play(() =>
            {
                state = ComicsPageState.Waiting;
                if (CurrentPage.UseTouchToNext == false)
                    MoveToNextPage();
            });
        }

        private void MoveToNextPage()
        {
            // Ignores requests during a transition or after End, so double clicks cannot start two
            // transitions.
            if (state == ComicsPageState.Transiting || state == ComicsPageState.None)
                return;

            int next = pageIndex + 1;
            if (next >= pages.Count)
            {
                End();
                return;
            }

            state = ComicsPageState.Transiting;
            // The next page starts playing only when the transition reports completion.
            GameSystem.FindModule<ComicsTransitionModule>().Transit(CurrentPage, pages[next], () => PlayPage(next));
        }

        private void End()
        {
            state = ComicsPageState.None;
            MVStateModule.SwitchToCampaignComics comics = stateModule.ComicsToShow;
            // Without a NextAction, opens the world map at the comics' stage.
            if (comics.NextAction != null)
                comics.NextAction();
            else
                new MVStateModule.SwitchToWorldmap { InitialStageID = comics.ComicsStageID }.Dispatch();
        }
    }
}
