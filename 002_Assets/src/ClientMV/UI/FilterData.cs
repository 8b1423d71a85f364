/*
 * Plain data holder for one card filter. It holds a search name, a UseFilter flag and one int bit
 * mask per filter category, where bit i matches the i-th option of that category's group. The copy
 * constructor copies every field, and None builds a fresh instance each time it is read.
 */
using System;
using System.IO.Compression;
using ClientMV.Localization;
using ClientMV.Protocol;
using Melvezo;
using DG.Tweening;
using Silvervine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = System.Random;

namespace ClientMV.UI
{
    public class FilterData
    {
        public FilterData()
        {
        }

        public FilterData(FilterData filterData)
        {
            this.UseFilter = filterData.UseFilter;
            this.CardName = filterData.CardName;
            this.Cost     = filterData.Cost;
            this.Rarity   = filterData.Rarity;
            this.Level    = filterData.Level;
            this.CardType = filterData.CardType;
            this.Ability  = filterData.Ability;
            this.Season   = filterData.Season;
        }

        public bool UseFilter { get; set; }

        public string CardName { get; set; }

        public int Cost { get; set; }

        public int Rarity { get; set; }

        public int Level { get; set; }

        public int CardType { get; set; }

        public int Ability { get; set; }

        public int Season { get; set; }

        /// <summary>
        /// Returns a new object on every read, so callers can modify it freely. Most masks are
        /// Int32.MaxValue, which sets bits 0 to 30. CardType is 7, which sets bits 0 to 2.
        /// </summary>
        public static FilterData None
        {
            get
            {
                FilterData filterData = new FilterData();

                filterData.UseFilter = false;
                filterData.CardName  = string.Empty;
                filterData.Cost      = Int32.MaxValue;
                filterData.Rarity    = Int32.MaxValue;
                filterData.Level     = Int32.MaxValue;
                filterData.CardType  = 7;
                filterData.Ability   = Int32.MaxValue;
                filterData.Season    = Int32.MaxValue;

                return filterData;
            }
        }
    }
}
