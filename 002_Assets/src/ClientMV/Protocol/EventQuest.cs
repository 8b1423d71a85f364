using System;
using System.Collections.Generic;
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    /// <summary>
    /// Flat quest row with four numbered objective slots and two product slots. Only slot 1 has a
    /// non-nullable type and count, so a row always carries at least one objective.
    /// </summary>
    public class EventQuestRawData
    {
        public string Name;                         //퀘스트 이름
        public string Group;                        //퀘스트 그룹 이름
        public string Prerequisite;                 //선행 퀘스트 이름

        public ObjectiveType ObjectiveType1;        //목표 타입 명 1
        public string ObjectiveTarget1;             //목표 개체의 이름 1
        public string ObjectiveCondition1;          //목표 개체 퀘스트 컨디션 1
        public int ObjectiveCount1;                 //목표 개체수 1

        /// <summary>
        /// From slot 2 on, type and count are nullable while target and condition stay plain
        /// strings, so an unused slot can hold null in every field.
        /// </summary>
        public ObjectiveType? ObjectiveType2;        //목표 타입 명 2
        public string ObjectiveTarget2;             //목표 개체의 이름 2
        public string ObjectiveCondition2;          //목표 개체 퀘스트 컨디션 2
        public int? ObjectiveCount2;                 //목표 개체수 2

        public ObjectiveType? ObjectiveType3;        //목표 타입 명 3
        public string ObjectiveTarget3;             //목표 개체의 이름 3
        public string ObjectiveCondition3;          //목표 개체 퀘스트 컨디션 3
        public int? ObjectiveCount3;                 //목표 개체수 3

        public ObjectiveType? ObjectiveType4;        //목표 타입 명 4
        public string ObjectiveTarget4;             //목표 개체의 이름 4
        public string ObjectiveCondition4;          //목표 개체 퀘스트 컨디션 4
        public int? ObjectiveCount4;                 //목표 개체수 4

        /// <summary>
        /// ProductType1 and ProductType2 are not nullable while the counts are. An empty product
        /// slot can null its count but not its type.
        /// </summary>
        public ProductType ProductType1;            //보상 재화 타입 명 1
        public string ProductName1;                 //보상 재화 개체의 이름 1
        public int? ProductCount1;                  //보상 재화 개수 1
        public ProductType ProductType2;            //보상 재화 타입 명 2
        public string ProductName2;                 //보상 재화 개체의 이름 2
        public int? ProductCount2;                  //보상 재화 개수 2

        /// <summary>
        /// These rewards are plain int, unlike the nullable product counts, so they always hold a
        /// number and never null.
        /// </summary>
        public int RewardExp;
        public int RewardGold;              //보상
        public int RewardGem;               //보상

        //Constructor
        public EventQuestRawData(string Name, string Group, string Prerequisite
            , ObjectiveType ObjectiveType1, string ObjectiveTarget1, string ObjectiveCondition1, int ObjectiveCount1
            , ObjectiveType? ObjectiveType2, string ObjectiveTarget2, string ObjectiveCondition2, int? ObjectiveCount2
            , ObjectiveType? ObjectiveType3, string ObjectiveTarget3, string ObjectiveCondition3, int? ObjectiveCount3
            , ObjectiveType? ObjectiveType4, string ObjectiveTarget4, string ObjectiveCondition4, int? ObjectiveCount4
            , ProductType ProductType1, string ProductName1, int? ProductCount1
            , ProductType ProductType2, string ProductName2, int? ProductCount2
            , int RewardExp, int RewardGold, int RewardGem)
        {
            this.Name = Name;
            this.Group = Group;
            this.Prerequisite = Prerequisite;

            this.ObjectiveType1 = ObjectiveType1;
            this.ObjectiveTarget1 = ObjectiveTarget1;
            this.ObjectiveCondition1 = ObjectiveCondition1;
            this.ObjectiveCount1 = ObjectiveCount1;

            this.ObjectiveType2 = ObjectiveType2;
            this.ObjectiveTarget2 = ObjectiveTarget2;
            this.ObjectiveCondition2 = ObjectiveCondition2;
            this.ObjectiveCount2 = ObjectiveCount2;

            this.ObjectiveType3 = ObjectiveType3;
            this.ObjectiveTarget3 = ObjectiveTarget3;
            this.ObjectiveCondition3 = ObjectiveCondition3;
            this.ObjectiveCount3 = ObjectiveCount3;

            this.ObjectiveType4 = ObjectiveType4;
            this.ObjectiveTarget4 = ObjectiveTarget4;
            this.ObjectiveCondition4 = ObjectiveCondition4;
            this.ObjectiveCount4 = ObjectiveCount4;

            this.ProductType1 = ProductType1;
            this.ProductName1 = ProductName1;
            this.ProductCount1 = ProductCount1;
            this.ProductType2 = ProductType2;
            this.ProductName2 = ProductName2;
            this.ProductCount2 = ProductCount2;

            this.RewardExp = RewardExp;
            this.RewardGold = RewardGold;
            this.RewardGem = RewardGem;
        }

    }

    /// <summary>
    /// Grouped quest form. Objectives and products are lists instead of numbered slots, and CPQKey
    /// is added, which the raw row does not have. Both lists are stored by reference.
    /// </summary>
    public class EventQuestData
    {
        public string Name;             //퀘스트 이름
        public string Group;            //퀘스트 그룹 이름
        public string CPQKey;           //CPQ 키

        /// <summary>
        /// Prerequisite is a quest name kept as a string; nothing in this class resolves it to an
        /// EventQuestData.
        /// </summary>
        public string Prerequisite;             //선행 퀘스트 이름

        public List<ObjectiveData> Objectives;      //목표 데이터
        public List<ProductData> Products;          //상품 데이터

        //Constructor
        public EventQuestData(string Name, string Group
            , string CPQKey, string Prerequisite, List<ObjectiveData> Objectives, List<ProductData> Products)
        {
            this.Name = Name;
            this.Group = Group;
            this.CPQKey = CPQKey;

            this.Prerequisite = Prerequisite;
            this.Objectives = Objectives;
            this.Products = Products;
        }
    }

    /// <summary>
    /// Flat quest group row. Active, Testing and MinLevel are nullable here but plain values in
    /// EventQuestGroupData, so a null here has to be given a concrete value when the grouped form
    /// is built.
    /// </summary>
    public class EventQuestGroupRawData
    {
        public string Name;                         //그룹 이름
        public bool? Active;                        //활성화 여부
        public bool? Testing;                       //테스팅 여부
        public int? MinLevel;                       //레벨 최소 표시 조건
        /// <summary>
        /// StartTime is nullable here but a required Timestamp in EventQuestGroupData, while
        /// EndTime stays nullable in both. A row without StartTime therefore needs a start chosen,
        /// but a missing EndTime can carry over as null.
        /// </summary>
        public DateTime? StartTime;                 //시작 조건
        public DateTime? EndTime;                   //종료 조건
        public string StartCondition;               //시작 CPQ 조건
        public string EndCondition;                 //종료 CPQ 조건
        /// <summary>
        /// DisplayOrder is non-nullable in both the raw and grouped forms, so every row must supply
        /// it.
        /// </summary>
        public int DisplayOrder;                    //노출 순서

        public ProductType ProductType1;            //보상 재화 타입 명 1
        public string ProductName1;                 //보상 재화 개체의 이름 1
        public int? ProductCount1;                  //보상 재화 개수 1
        public ProductType ProductType2;            //보상 재화 타입 명 2
        public string ProductName2;                 //보상 재화 개체의 이름 2
        public int? ProductCount2;                  //보상 재화 개수 2

        public int RewardExp;
        public int RewardGold;              //보상
        public int RewardGem;               //보상

        //Constructor
        public EventQuestGroupRawData(string Name, bool? Active, bool? Testing, int? MinLevel
            , DateTime? StartTime, DateTime? EndTime, string StartCondition, string EndCondition
            , int DisplayOrder
            , ProductType ProductType1, string ProductName1, int? ProductCount1
            , ProductType ProductType2, string ProductName2, int? ProductCount2
            , int RewardExp, int RewardGold, int RewardGem)
        {
            this.Name = Name;
            this.Active = Active;
            this.Testing = Testing;
            this.MinLevel = MinLevel;

            this.StartTime = StartTime;
            this.EndTime = EndTime;
            this.StartCondition = StartCondition;
            this.EndCondition = EndCondition;
            this.DisplayOrder = DisplayOrder;

            this.ProductType1 = ProductType1;
            this.ProductName1 = ProductName1;
            this.ProductCount1 = ProductCount1;
            this.ProductType2 = ProductType2;
            this.ProductName2 = ProductName2;
            this.ProductCount2 = ProductCount2;

            this.RewardExp = RewardExp;
            this.RewardGold = RewardGold;
            this.RewardGem = RewardGem;
        }
    }

    /// <summary>
    /// Grouped quest group. It owns the group's quests and its own reward products, both stored by
    /// reference. Per-quest products live in each EventQuestData, separate from these.
    /// </summary>
    public class EventQuestGroupData
    {
        public string Name;                         //그룹 이름
        public bool Active;                        //활성화 여부
        public bool Testing;                       //테스팅 여부
        public int MinLevel;                       //레벨 최소 표시 조건
        public int DisplayOrder;                    //노출 순서

        public Timestamp StartTime;                 //그룹 시작 시간
        /// <summary>
        /// EndTime may be null; StartTime may not, so a group always has a start.
        /// </summary>
        public Timestamp? EndTime;                //그룹 종료 시간 (nullable 허용)
        public string StartCondition;               //그룹 시작 컨디션
        public string EndCondition;                 //그룹 종료 컨디션

        public List<EventQuestData> Quests;             //퀘스트 데이터
        public List<ProductData> Products;           //상품 데이터

        //Constructor
        public EventQuestGroupData(string Name, bool Active, bool Testing, int MinLevel
            , int DisplayOrder
            , Timestamp StartTime, Timestamp? EndTime, string StartCondition, string EndCondition
            , List<EventQuestData> Quests, List<ProductData> Products)
        {
            this.Name = Name;
            this.Active = Active;
            this.Testing = Testing;
            this.MinLevel = MinLevel;
            this.DisplayOrder = DisplayOrder;

            this.StartTime = StartTime;
            this.EndTime = EndTime;
            this.StartCondition = StartCondition;
            this.EndCondition = EndCondition;

            this.Quests = Quests;
            this.Products = Products;
        }
    }
}
