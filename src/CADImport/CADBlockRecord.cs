/*
 * A serializable block record that adds nothing to the pen table item it extends.
 */
using System;
namespace CADImport
{
	[Serializable()]
	public class CADBlockRecord : CADPenTableItem
	{
	}
}
