/*
 * Resolves synergy names to icon sprites. A table mapping each synergy name to a base sprite name
 * is read from bundled JSON at construction. Each request then builds a resource path from that
 * sprite name plus a size suffix, loads the sprite once and keeps it in one of three caches.
 * GetIndex turns a synergy name into a number taken from its battle-field sprite name. SaveList
 * rewrites the table from paired name and sprite arrays and writes it as indented JSON to a file
 * path different from the one Load reads.
 */
using System.Collections.Generic;
using ClientMV.Attribute;
using Melvezo;
using UnityEngine;

namespace ClientMV.Data {
    public class SynergyIconDataRepository {
        /// <summary>
        /// Icon size requested from GetSprite; HandCard and CompactCard share the same small-icon
        /// path and cache.
        /// </summary>
        public enum Type {
            BattleField,
            DetailCard,
            HandCard,
            CompactCard
        }

        #region 멤버 변수

        /// <summary>
        /// Prefix of every sprite resource path; the table value and any size suffix are appended
        /// to it.
        /// </summary>
        private readonly string iconImagePath = "Images/Icon/";
        private readonly string dataResourcePath = "Data/SynergyIconData";
        /// <summary>
        /// Write target used only by Save; Load reads from dataResourcePath instead.
        /// </summary>
        private readonly string dataHddPath = "Assets/BundleResources/App/Data/SynergyIconData.json";
        /// <summary>
        /// Maps synergy name to base sprite name; GetSprite rejects any name that is not a key
        /// here, and every cache below is keyed by the same names.
        /// </summary>
        private Dictionary<string, string> rawData = new Dictionary<string, string>();
        /// <summary>
        /// Battle-field icons, filled lazily by GetSprite and GetAllSynergySprite; a stored entry
        /// is returned without reloading, and this includes a stored null load result.
        /// </summary>
        private Dictionary<string,Sprite> battleFieldSpriteData = new Dictionary<string, Sprite>();
        private Dictionary<string, Sprite> detailCardSpriteData = new Dictionary<string, Sprite>();
        private Dictionary<string, Sprite> HandCardSpriteData = new Dictionary<string, Sprite>();
        #endregion

        #region 소멸자, 생성자
        public SynergyIconDataRepository()
        {
            Load();
        }
        #endregion

    
        #region 초기화
        public void Load() {
            rawData = IxmeZa.BundleResources.LoadJson<Dictionary<string, string>>(dataResourcePath);
            // A null result from the loader is replaced by an empty table, so the other methods
            // can use rawData without null checks; with an empty table GetAllSynergyName returns
            // an empty list and GetSprite logs an error for every name.
            rawData = rawData == null? new Dictionary<string, string>() : rawData;
        }

        public List<string> GetAllSynergyName() {
            List<string> returnList = new List<string>();
            foreach (string synergyName in rawData.Keys) {
                returnList.Add(synergyName);
            }
            return returnList;
        }

        public List<Sprite> GetAllSynergySprite() {
            List<Sprite> returnList = new List<Sprite>();
            // Walks the same key collection as GetAllSynergyName without changing rawData, so the
            // two lists line up index by index when called back to back.
            foreach (string synergyName in rawData.Keys) {
                if(!battleFieldSpriteData.ContainsKey(synergyName)) {
                    string newDirectory = iconImagePath + rawData[synergyName];
                    Sprite temp = IxmeZa.BundleResources.Load<Sprite>(newDirectory);
                    battleFieldSpriteData[synergyName] = temp;
                }
                returnList.Add(battleFieldSpriteData[synergyName]);
            }

            return returnList;
        }

        //로직과의 컨택 포인트.
        public int GetIndex(string synergyName) {
            // Example: if the battle-field sprite for a name is called "SynergyIcon_12", the
            // prefix is removed and 12 is returned. An unknown name makes GetSprite return null,
            // so reading .name throws, and a name that is not a number after the prefix makes
            // int.Parse throw.
            return int.Parse( GetSprite(synergyName).name.Replace("SynergyIcon_",string.Empty));
        }

        public Sprite GetSprite(string synergyName, Type type = Type.BattleField) {
            // Names missing from the table are logged and give null before any cache is touched.
            if (!rawData.ContainsKey(synergyName)) {
                Debug.LogError(synergyName + "에 해당하는 자료가 없습니다.");
                return null;
            }

            //타입별로 스프라이트 테이블 다르게 해서 리턴함. 어차피 명칭은 똑같아서 이미 스프라이트가 있으면 리턴함.
            switch (type) {
                case Type.BattleField:
                    if (!battleFieldSpriteData.ContainsKey(synergyName)) {
                        string newDirectory = iconImagePath + rawData[synergyName];
                        Sprite temp = IxmeZa.BundleResources.Load<Sprite>(newDirectory);
                        battleFieldSpriteData[synergyName] = temp;
                        return temp;
                    }
                    return battleFieldSpriteData[synergyName];
                case Type.DetailCard:
                    if (!detailCardSpriteData.ContainsKey(synergyName)) {
                        // Example: a table value of "SynergyIcon_3" gives the path
                        // "Images/Icon/SynergyIcon_3_Big" for the detail-card icon.
                        string newDirectory = iconImagePath + rawData[synergyName] + "_Big";
                        Sprite temp = IxmeZa.BundleResources.Load<Sprite>(newDirectory);
                        detailCardSpriteData[synergyName] = temp;
                        return temp;
                    }
                    return detailCardSpriteData[synergyName];
                case Type.HandCard:
                case Type.CompactCard:
                    if (!HandCardSpriteData.ContainsKey(synergyName)) {
                        string newDirectory = iconImagePath + rawData[synergyName] + "_Small";
                        Sprite temp = IxmeZa.BundleResources.Load<Sprite>(newDirectory);
                        HandCardSpriteData[synergyName] = temp;
                        return temp;
                    }
                    return HandCardSpriteData[synergyName];
                // Only reached for an int cast to Type outside the declared values; it behaves
                // like BattleField.
                default:
                    if (!battleFieldSpriteData.ContainsKey(synergyName)) {
                        string newDirectory = iconImagePath + rawData[synergyName];
                        Sprite temp = IxmeZa.BundleResources.Load<Sprite>(newDirectory);
                        battleFieldSpriteData[synergyName] = temp;
                        return temp;
                    }
                    return battleFieldSpriteData[synergyName];
            }
            
        }

        #endregion
        #region JSON관련
        private void SaveValue(string name, Sprite sprite) {
            if (sprite != null) {
                // Stores only the sprite's name, which GetSprite later combines with iconImagePath
                // and a suffix.
                rawData[name] = sprite.name;
            }
            else {
                rawData[name] = string.Empty;
            }
        }

        private void Save()
        {
            // Null values are written out rather than dropped, and the output is indented.
            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Include,
                Formatting = Newtonsoft.Json.Formatting.Indented
            };
            string xmlOutput = Newtonsoft.Json.JsonConvert.SerializeObject(rawData, setting);

            Melvezo.ResourcesEx.SaveTextFile(dataHddPath, xmlOutput);
        }

        public void SaveList(string[] synergyList, Sprite[] spriteList) {
            // Clears the table and the battle-field cache on this instance before the arrays are
            // written.
            rawData.Clear();
            battleFieldSpriteData.Clear();

            // spriteList must have at least as many elements as synergyList, since both are
            // indexed with the same i; pairs with an empty name or a null sprite are skipped.
            for (int i = 0; i < synergyList.Length; i++) {
                if (synergyList[i].IsNullOrEmpty() || spriteList[i] == null)
                    continue;

                  DB.SynergyIconDataRepository.SaveValue(synergyList[i], spriteList[i]);
            }
            DB.SynergyIconDataRepository.Save();
        }


        #endregion
    }
}
