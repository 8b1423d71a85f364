/*
 * Groups tutorial entries from an encoded JSON bundle into queues keyed by tutorial progress and
 * scene name. Get returns the queue for a progress value in the active scene. The constructor
 * loads once, and later Load calls do nothing unless forced.
 */
using System.Collections.Generic;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace ClientMV.Data {
	public class UITutorialDataRepository {
		Dictionary<UITutorialModule.Progress, string/*활성화할 씬 이름*/, Queue<UITutorialElement/*UI_Tutorial.json의 요소*/>> data;
		readonly string dataPath = "Data/UITutorial";
		public UITutorialDataRepository() {
			Load();
		}
		/// <summary>
		/// With force false and data already built, this returns early; with force true the map is
		/// rebuilt from scratch and earlier queues are dropped.
		/// </summary>
		public void Load(bool force = false) {
			if (!force && data != null)
				return;
			data = new Dictionary<UITutorialModule.Progress, string, Queue<UITutorialElement>>();
			// Null JSON values are ignored; if loading yields null, data stays an empty map and
			// Get returns null.
			var dataList = BundleResources.LoadEncodedJson<Dictionary<int, UITutorialData>>($"{dataPath}", new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
			if (dataList == null)
				return;
			// Entries that share progress and scene go into one queue, in the order the loaded
			// dictionary enumerates them.
			foreach (var pair in dataList) {
				var element = pair.Value;
				var tutorialElement = new UITutorialElement(element);
				if (data.TryGetValue(element.Progress, element.Scene, out Queue<UITutorialElement> queue)) {
					queue.Enqueue(tutorialElement);
				}
				else {
					queue = new Queue<UITutorialElement>();
					queue.Enqueue(tutorialElement);
					data.Add(element.Progress, element.Scene, queue);
				}
			}
		}
		/// <summary>
		/// Returns null when the active scene has nothing for this progress; otherwise returns the
		/// stored queue itself, so dequeuing changes the repository's data.
		/// </summary>
		public Queue<UITutorialElement> Get(UITutorialModule.Progress progress) {
			string sceneName = SceneManager.GetActiveScene().name;
			return data.TryGetValue(progress, sceneName, out var res) ? res : null;
		}
	}
}
