using System;
namespace CADImport
{
	/// 
	///  Маркер конца последовательности блока 
	/// 
	[Serializable()]
	public class CADSeqend : CADEntity
	{
	}
}
