/*
 * Two shapes of the same named threshold record: the raw type keeps the thresholds as one string,
 * while the other holds them as a list of integers, and both carry a name and an int age that the
 * constructor stores as received.
 */
using System.Collections.Generic;
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class PVPThresholdRawData
    {
        public string Name;                 //Threshold 이름
        public string Thresholds;           //Threshold List
        public int Age;          //Threshold 생성 일자

        //Constructor
        public PVPThresholdRawData(string Name, string Thresholds, int Age)
        {
            this.Name = Name;
            this.Thresholds = Thresholds;
            this.Age = Age;
        }
    }

    public class PVPThresholdData
    {
        public string Name;             //Threshold 이름
        public List<int> Thresholds;       //Threshold List
        public int Age;            //Threshold 생성 일자

        //Constructor
        public PVPThresholdData(string Name, List<int> Thresholds, int Age)
        {
            this.Name = Name;
            // Stores the passed list reference itself, so the caller and this object share the
            // same list.
            this.Thresholds = Thresholds;
            this.Age = Age;
        }
    }
}
