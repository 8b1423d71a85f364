// Stands in for Odin Inspector (Sirenix.OdinInspector): the enums its attributes take.
namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small = 0, Medium = 22, Large = 31, Gigantic = 62 }

    public enum TitleAlignments { Left, Centered, Right, Split }

    public enum InfoMessageType { None, Info, Warning, Error }
}
