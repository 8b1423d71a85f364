/*
 * Payload classes for the original-story screens, each a MessageBase that a UI part or the module
 * dispatches and a [Handler] method receives by its type. The fields carry the comic, stage or
 * difficulty data for that step.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Data;
using Melvezo;

namespace ClientMV.UI.OriginalStory {
    public class OriginalStoryMessage {
        public class InitStoryList : MessageBase {
            public Dictionary<int, OriginalStoryComicsData> ComicsDataTable;
        }

        public class OpenStageSelect : MessageBase {
            /// <summary>
            /// Stays -1 whenever the sender leaves it unset, as the contents button in
            /// OriginalStorySelect does, and the module copies it into InitStageList unchanged.
            /// </summary>
            public int episodeNumber = -1;
            public OriginalStoryComicsData ComicsData;
        }

        public class InitStageList : MessageBase {
            public int episodeNumber = -1;
            public OriginalStoryComicsData ComicsData;
        }

        public class StartStage : MessageBase {
            public OriginalStoryStageData StageData;
        }

        public class GoMarvel : MessageBase {
            public OriginalStoryComicsData ComicsData;
        }

        public class DifficultySelect : MessageBase {
            public Difficulty Difficulty;
        }

        public class ShowDifficultySelectPopup : MessageBase {
            public Difficulty CurrentDiff;
            public Difficulty OpenedDiff;
        }
    }
}
