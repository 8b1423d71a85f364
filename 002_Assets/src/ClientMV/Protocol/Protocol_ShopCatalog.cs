/*
 * Holds the data for one shop catalog: its name, its product list, a remaining free count, and the
 * next free time as a Timestamp.
 */
using System.Collections.Generic;
using DrasaBex;
using Newtonsoft.Json;

namespace ClientMV.Protocol
{
    public class ShopCatalog
    {  
        public string Name;
        public List<ProductData> Package;
        public int FreeCountRemains;
        public Timestamp FreeTimeNext;
        public ShopCatalog(string Name, List<ProductData> Package, int FreeCountRemains, Timestamp FreeTimeNext)
        { 
            this.Name = Name;
            this.Package = Package;
            this.FreeCountRemains = FreeCountRemains;
            this.FreeTimeNext = FreeTimeNext;
        }
    }
}
