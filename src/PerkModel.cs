/*
 * Serializable perk data: a type, an amount, target IDs and a chance; the constructor leaves
 * chance at zero.
 */
using System;
namespace Belvovia{
	[Serializable]
	public class PerkModel
	{
		public PerkType type;
		public double amount;
		public string[] targetID;
        public float chance;
        public PerkModel(PerkType type, double amount, string[] targetID)
        {
            this.type = type;
            this.amount = amount;
            this.targetID = targetID;
        }
    }
}
