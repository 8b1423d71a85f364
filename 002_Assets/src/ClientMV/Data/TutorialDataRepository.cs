/*
 * Holds the tutorials built from one encrypted JSON file, which TutorialJsonParser reads and
 * splits into elements per tutorial key. Tutorials sit in a list in load order, and Start returns
 * the first one whose own Start check passes, so list order decides which tutorial begins. Reload
 * rebuilds a single tutorial from a fresh read of the file; Get, Cleared, GetAllKeys and
 * AllCleared only query the list.
 */
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Data
{
    public class TutorialDataRepository
    {
        private List<Tutorial> data;

        public TutorialDataRepository() {
            Load();
        }

        public void Load(bool force = false) {

            // The constructor already loads, so a later Load() without force does nothing; force
            // rebuilds every Tutorial from the file.
            if (!force && data != null) {
                return;
            }

            data = new List<Tutorial>();

            string fileText = TutorialJsonParser.ReadEncryptedJson();

            var dictionaryByKeyAndElements = TutorialJsonParser.JsonToElements(fileText);

            foreach (var pair in dictionaryByKeyAndElements) {
                Tutorial tutorial = new Tutorial(pair.Key, pair.Value);
                data.Add(tutorial);
            }
        }

        /// <summary>
        /// ScriptableAction으로 부터 생성되는 튜토리얼을 다시 생성합니다.
        /// </summary>
        public void Reload(string key) {
            // With nothing loaded yet, a full load already includes the requested key.
            if (data == null) {
                Load();
                return;
            }
            string fileText = TutorialJsonParser.ReadEncryptedJson();
            var dictionaryByKeyAndElements = TutorialJsonParser.JsonToElements(fileText);
            // A key absent from the file leaves the current entry untouched.
            if (dictionaryByKeyAndElements.ContainsKey(key)) {
                Tutorial tutorial = null;
                foreach (var item in data) {
                    if (item.Key == key) {
                        tutorial = item;
                    }
                }
                if (tutorial != null) {
                    data.Remove(tutorial);
                }

                // The rebuilt tutorial is appended, so it moves to the end of the list and Start
                // now checks it after all the others.
                data.Add(new Tutorial(key, dictionaryByKeyAndElements[key]));
            }
        }

        /// <summary>
        /// 시작해야 할 튜토리얼을 반환합니다.
        /// </summary>
        public Tutorial Start() {
            foreach (Tutorial tutorial in data) {
                if (tutorial.Start()) {
                    return tutorial;
                }
            }

            // Null when no tutorial is ready to start.
            return null;
        }

        /// <summary>
        /// 특정 키를 가진 튜토리얼을 반환합니다.
        /// </summary>
        /// <param name="key"> 튜토리얼 키 </param>
        public Tutorial Get(string key) {
            return data.FirstOrDefault(tutorial => tutorial.Key == key);
        }

        /// <summary>
        /// 특정 키를 가진 튜토리얼이 이미 클리어되었는지 확인합니다.
        /// </summary>
        /// <param name="key"> 튜토리얼 키 </param>
        public bool Cleared(string key) {
            foreach (Tutorial tutorial in data) {
                if (tutorial.Key == key) {
                    return tutorial.Cleared;
                }
            }

            // Unknown keys count as not cleared.
            return false;
        }

        public List<string> GetAllKeys() {
            return data.Select(tutorial => tutorial.Key).ToList();
        }

        public bool AllCleared() {
            // True for an empty list, since All holds vacuously.
            return data.All(tutorial => tutorial.Cleared);
        }
    }
}
