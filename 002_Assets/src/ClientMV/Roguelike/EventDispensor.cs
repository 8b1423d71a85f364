/*
 * Builds one chapter of the roguelike map: eight numbered pages, each holding the event cuts the
 * player can choose from. EventChapter fills every page in its constructor, drawing from shuffled
 * pools of stage data and non-duel cuts. A caller then steps through the pages with SetupNextPage,
 * reads the open page with GetCurrentPage, and checks IsCleared to know when a new chapter is due.
 * EventPage keeps its cuts in insertion order and remembers which one was picked, and FindLastPage
 * exposes that for the page before the current one.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using IxmeZa;
using ClientMV.Data;

namespace ClientMV.Roguelike
{
    using static ClientMV.Data.DB;
    public class EventPage
    {
        /// <summary>
        /// Index into cutList of the picked cut; it starts at 0, so SelectedEventCut returns the
        /// first cut until SelectEventNode is called.
        /// </summary>
        private int selectedCutIndex;
        private List<EventCut> cutList = new List<EventCut>();


        public EventPage(int number)
        {
            Number = number;
        }


        /// <summary>
        /// One-based position in the chapter, set from the page's list index plus one.
        /// </summary>
        public int Number { get; private set; }

        public int Count { get { return cutList.Count; } }

        public EventCut SelectedEventCut { get { return cutList[selectedCutIndex]; } }


        /// <summary>
        /// Always wraps the stage data in a DuelEventCut, whatever event type is passed.
        /// </summary>
        public void Add(RoguelikeEventType type, RoguelikeStageData stageData)
        {
            cutList.Add(new DuelEventCut(type, stageData));
        }

        public void Add(EventCut cut)
        {
            cutList.Add(cut);
        }

        /// <summary>
        /// Returning the list's enumerator lets foreach run over a page directly.
        /// </summary>
        public List<EventCut>.Enumerator GetEnumerator()
        {
            return cutList.GetEnumerator();
        }

        public void SelectEventNode(EventCut cut)
        {
            // The cut must belong to this page, since IndexOf returns -1 for any other cut.
            selectedCutIndex = cutList.IndexOf(cut);
        }
    }
    public class EventChapter
    {
        private List<EventPage> pageList = new List<EventPage>(RoguelikeModule.CHAPTER_LENGTH);
        /// <summary>
        /// A value of -1 means no page is open yet, so SetupNextPage must run before
        /// GetCurrentPage.
        /// </summary>
        private int currentPageIndex = -1;


        public EventChapter(bool isMainBoss, ShuffledDispensor<PowerUpBase> powerUpDispensor)
        {
            for (int i = 0; i < RoguelikeModule.CHAPTER_LENGTH; ++i)
            {
                pageList.Add(new EventPage(i + 1));
            }

            // Each duel kind draws from its own shuffled pool of stage data, and these pools live
            // only for this chapter.
            var duelNormalDispensor = new ShuffledDispensor<RoguelikeStageData>(RoguelikeDataRepository.GetStageDataList(RoguelikeEventType.DuelNormal));
            var duelMinorBossDispensor = new ShuffledDispensor<RoguelikeStageData>(RoguelikeDataRepository.GetStageDataList(RoguelikeEventType.DuelMinorBoss));
            var duelMainBossDispensor = new ShuffledDispensor<RoguelikeStageData>(RoguelikeDataRepository.GetStageDataList(RoguelikeEventType.DuelMainBoss));

            // This also pulls three power-ups from the shared dispensor, so each chapter uses up
            // part of that pool.
            var nonDuelDispensor = CreateNonDuelDispensor(powerUpDispensor);


            // Fixed slots: page #1 is a lone normal duel, page #8 a lone boss duel, and page #7 a
            // rest plus one non-duel cut. The indices 0, 6 and 7 assume CHAPTER_LENGTH is 8.
            pageList[0].Add(RoguelikeEventType.DuelNormal, duelNormalDispensor.Pop());
            pageList[7].Add(isMainBoss ? RoguelikeEventType.DuelMainBoss : RoguelikeEventType.DuelMinorBoss,
                isMainBoss ? duelMainBossDispensor.Pop() : duelMinorBossDispensor.Pop());

            pageList[6].Add(new RestEventCut());
            pageList[6].Add(nonDuelDispensor.Pop());

            for (int i = 1; i < 6; ++i)
            {
                pageList[i].Add(RoguelikeEventType.DuelNormal, duelNormalDispensor.Pop());
            }

            // With int arguments Range excludes the maximum, so the avoidable duel goes to one of
            // indices 1 to 5 (pages #2 to #6).
            pageList[UnityEngine.Random.Range(1, 6)].Add(RoguelikeEventType.DuelAvoidable, duelNormalDispensor.Pop());

            // Six non-duel cuts are built and one went to index 6, so five remain. A full index
            // (three cuts) is skipped and another is rolled; fifteen slots against at most eleven
            // cuts means a free slot always exists.
            while (nonDuelDispensor.Count > 0)
            {
                int r = UnityEngine.Random.Range(1, 6);
                if (pageList[r].Count >= 3) continue;

                pageList[r].Add(nonDuelDispensor.Pop());
            }

            // Tops every middle page up to exactly three cuts with extra normal duels. For
            // example, a page holding its first duel and one non-duel cut gets one more duel.
            for (int i = 1; i < 6; ++i)
            {
                while (pageList[i].Count < 3)
                {
                    pageList[i].Add(RoguelikeEventType.DuelNormal, duelNormalDispensor.Pop());
                }
            }
        }


        private ShuffledDispensor<EventCut> CreateNonDuelDispensor(ShuffledDispensor<PowerUpBase> powerUpDispensor)
        {
            var list = new List<EventCut>();
            // Five candidates for hidden cuts, of which four are drawn, so one of them is left out
            // at random.
            var unknownDispensor = new ShuffledDispensor<EventCut>(
                new EventCut[] {
                    new RestEventCut(),
                    new PowerUpEventCut(powerUpDispensor.Pop()),
                    new PowerUpEventCut(powerUpDispensor.Pop()),
                    new PowerUpEventCut(powerUpDispensor.Pop()),
                    new ReviseDeckEventCut(),
                });

            for (int i = 0; i < 4; ++i)
            {
                // Each drawn cut is wrapped so that its type shows as Unknown on the map.
                list.Add(new UnknownEventCut(unknownDispensor.Pop()));
            }
            // Two visible deck revisions join the four hidden cuts, making six in all.
            list.Add(new ReviseDeckEventCut());
            list.Add(new ReviseDeckEventCut());

            return new ShuffledDispensor<EventCut>(list);
        }

        public void SetupNextPage()
        {
            currentPageIndex++;
        }

        public EventPage GetCurrentPage()
        {
            return pageList[currentPageIndex];
        }

        public EventPage FindLastPage()
        {
            // No earlier page exists on a chapter's first page, or before any page has been set
            // up.
            if (currentPageIndex <= 0) return null;

            return pageList[currentPageIndex - 1];
        }

        public bool IsCleared()
        {
            // True once the current index is the last page: with 8 pages, index 7 gives 8 >= 8.
            return currentPageIndex + 1 >= pageList.Count;
        }
    }
}
