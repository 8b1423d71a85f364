/*
 * Names a DLC and gives the directory that its list file and content paths resolve against.
 */
using UnityEngine;

namespace Melvezo
{
    public class DLCDef
    {
        public string Name;
        public string Path;
    }
}
