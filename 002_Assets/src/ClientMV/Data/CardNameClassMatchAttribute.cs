/*
 * Pairs a card name string with a Type on a property or field. Because AllowMultiple is true, one
 * member can carry several such pairs.
 */
using System;

namespace ClientMV.Data
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public class CardNameClassMatchAttribute : System.Attribute
    {
        public CardNameClassMatchAttribute(string cardName, Type classType)
        {
            this.CardName = cardName;
            this.ClassType = classType;
        }

        public string CardName { get; private set; }
        public Type ClassType { get; private set; }
    }
}
