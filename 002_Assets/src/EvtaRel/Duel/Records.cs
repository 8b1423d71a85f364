/*
 * Holds a recursive tree of game values, where each node keeps an integer, a list of strings and
 * child nodes keyed by name. Constructors that take a value add it to the initial 0, so Data
 * equals that value. The copy constructor used by Clone builds a new string list and a child
 * dictionary through Clone.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace EvtaRel.Duel
{
    /// <summary>
    /// ゲームに使用される様々なデータを保持
    /// </summary>
    public class Records : ICloneable
    {
        public Dictionary<string, Records> DataDic = new Dictionary<string, Records>();
        public List<string> DataList = new List<string>();
        public int Data { get; set; }

        public Records(int value)
        {
            Data += value;
        }

        public Records(List<string> dataList, int value = 1)
        {
            DataList.AddRange(dataList);
            Data += value;
        }

        [JsonConstructor()]
        public Records(Dictionary<string, Records> dataDic, int data,List<string> dataList)
        {
            // The JSON constructor stores the passed references as they are, with no null checks.
            this.DataDic = dataDic;
            this.Data = data;
            DataList = dataList;
        }

        public Records(Records record)
        {
            DataDic = record.DataDic.Clone();
            Data = record.Data;
            DataList = record.DataList.ToList();
        }

        public object Clone()
        {
            return new Records(this);
        }

    }
}
