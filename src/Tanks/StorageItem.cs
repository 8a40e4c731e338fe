/*
 * Plain holder pairing a numeric type and a string identifier with an amount.
 */
using UnityEngine;

namespace Tanks {
	public class StorageItem {
		public int type;
		public string ident;
		public int amount;

		public StorageItem (int type, string ident, int amount) {
			this.type = type;
			this.ident = ident;
			this.amount = amount;
		}
	}
}
