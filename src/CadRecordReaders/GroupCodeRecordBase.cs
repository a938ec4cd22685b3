/*
 * Collects group-code and value pairs for an entity. AddRecord sorts each group code by numeric
 * range and reads the value from the GroupCodeReader in the matching form: ulong, fet() result,
 * parsed text, double, byte, short or int. It stores the pair in an IndexedValueList. Subclasses
 * override AddRecord to replace this sorting.
 */
using System;
using System.Collections.Generic;
using App.CadWrappers;
using CADImport;

namespace CadRecordReaders
{
    internal class GroupCodeRecordBase : EntityBase
    {
        /// <summary>
        /// Receives each pair that AddRecord accepts, in the order they arrive.
        /// </summary>
        private IndexedValueList records = new IndexedValueList();
        protected int groupCode;
        /// <summary>
        /// Becomes true on the first accepted pair and is never cleared in this class.
        /// </summary>
        private bool hasRecords;
        
        public GroupCodeRecordBase()
        {
        }

        /// <summary>
        /// Returns false and stores nothing when the code is in none of the listed ranges, for
        /// example 200 or 1072.
        /// </summary>
        protected virtual bool AddRecord(int gc, GroupCodeReader reader)
        {
            // Branches are tested in order and the first match wins. So 1005 is read as ULongValue
            // and 1004 through fet(), even though both also lie in the 999–1009 text range below.
            if ((gc >= 160 && gc <= 169) || (gc >= 320 && gc <= 369) || (gc >= 390 && gc <= 399) || (gc >= 450 && gc <= 459) || (gc == 480 || gc == 481 || gc == 1005))
            {
                records.Add(new KeyValuePair<int, object>(gc, reader.ULongValue));
            }
            else if ((gc >= 310 && gc <= 319) || (gc == 1004))
            {
                records.Add(new KeyValuePair<int, object>(gc, reader.fet()));
            }
            else if ((gc >= 0 && gc <= 9) || (gc >= 100 && gc <= 109) || (gc >= 300 && gc <= 309) || (gc >= 410 && gc <= 419) || (gc >= 430 && gc <= 439) || (gc >= 470 && gc <= 479) || (gc >= 999 && gc <= 1009))
            {
                // Text is passed through ParseUnicode on reader.Value, with UseSHXFonts taken from
                // the reader's SHX settings.
                records.Add(new KeyValuePair<int, object>(gc, reader.fed.akj.ParseUnicode(reader.Value, false, reader.fed.SHXSettings.UseSHXFonts)));
            }
            else if ((gc >= 10 && gc <= 59) || (gc >= 110 && gc <= 149) || (gc >= 210 && gc <= 239) || (gc >= 460 && gc <= 469 || gc >= 1010 && gc <= 1059))
            {
                records.Add(new KeyValuePair<int, object>(gc, reader.DoubleValue));
            }
            else if ((gc >= 290 && gc <= 299))
            {
                records.Add(new KeyValuePair<int, object>(gc, reader.ByteValue));
            }
            else if ((gc >= 60 && gc <= 79) || (gc >= 170 && gc <= 179) || (gc >= 270 && gc <= 289) || (gc >= 370 && gc <= 389) || (gc >= 400 && gc <= 409) || (gc >= 1060 && gc <= 1070))
            {
                // Convert.ToInt16 throws an OverflowException when the value lies outside -32768
                // to 32767, for example 40000.
                records.Add(new KeyValuePair<int, object>(gc, Convert.ToInt16(reader.IntValue)));
            }
            else if ((gc >= 90 && gc <= 99) || (gc >= 420 && gc <= 429) || (gc >= 440 && gc <= 449) || gc == 1071)
            {
                records.Add(new KeyValuePair<int, object>(gc, reader.IntValue));
            }
            else {
                return false;
            }
            hasRecords = true;
            return true;
        }
	}
}
