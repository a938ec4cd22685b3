/*
 * Serializable list of int-keyed object pairs, keeping duplicate keys and their order.
 */
using System;
using System.Collections.Generic;

namespace App.CadWrappers {
	[Serializable]
	class IndexedValueList : List<KeyValuePair<int, object>> {
	}
}
