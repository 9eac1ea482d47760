/*
 * Supplies the SMART attribute table for two drive families: an exact CloudSpeed1K product name
 * selects one table, and every other name selects the other. The overridden _AttributeDict
 * property is the single entry point. On each read it calls one of two static builders, and each
 * builder creates a new dictionary keyed by attribute ID. Each value pairs a display name with
 * either null or an array of SmartRawDataUsage descriptors, which cut the attribute's raw data
 * into named inclusive byte ranges; some descriptors also carry a CalculatedItems code. The only
 * state is the product name fixed at construction, so the table chosen never changes for an
 * instance.
 */
using System;
using System.Collections.Generic;

using ObsaTec.SATA.SMART;


namespace ObsaTec.Controllers.Monet
{
    /// <summary>
    /// Extends SmartAttribute only by overriding _AttributeDict, and the table it returns depends
    /// solely on the product name given to the constructor.
    /// </summary>
    public class MonetSmartAttribute : ObsaTec.SATA.SMART.SmartAttribute
    {
        /// <summary>
        /// Compared with CloudSpeed1K on every read of _AttributeDict. It is assigned only in the
        /// constructor, so one instance always yields the same table.
        /// </summary>
        private string _prodName;
        public SmartRawDataUsage[] RawUsage { get; set; }

        /// <summary>
        /// Nothing is validated here: a null or unrecognised prodName is accepted and simply leads
        /// to the Pegasus table on every read.
        /// </summary>
        public MonetSmartAttribute(string prodName) 
        {
            _prodName = prodName;
        }

        /// <summary>
        /// Keys are SMART attribute IDs, and each tuple holds a display name plus the raw-field
        /// descriptors for that ID. Each get builds a brand-new dictionary and new descriptor
        /// objects. Changes a caller makes to the returned table are not seen by the next read, and
        /// reading the property inside a loop repeats the whole build each time.
        /// </summary>
        public override Dictionary<int, Tuple<string, SmartRawDataUsage[]>> _AttributeDict
        {
            get
            {
                // The static String.Equals used here is an ordinal, case-sensitive comparison and
                // accepts null on either side without throwing. A name that differs from
                // CloudSpeed1K only in letter case therefore falls through to the else branch.
                if(String.Equals(_prodName, CustomClasses.ProductNames.CloudSpeed1K))
                {
                    return GetCS1KAttrList();
                }
                else
                {
                    // This is the fallback for every name that is not an exact CloudSpeed1K match,
                    // including null and the empty string.
                    return GetPegasusAttrList();
                }
            }
        }
        /// <summary>
        /// Builds the CloudSpeed1K table. Dictionary.Add throws ArgumentException on a repeated
        /// key, so adding an ID that is already present makes every read of _AttributeDict throw
        /// instead of replacing the entry. Keep each descriptor's AttributeID equal to the key it
        /// is stored under, because nothing here checks that they match.
        /// </summary>
        private static Dictionary<int, Tuple<string, SmartRawDataUsage[]>> GetCS1KAttrList()
        {
            
            Dictionary<int, Tuple<string, SmartRawDataUsage[]>> AttrList = new Dictionary<int, Tuple<string, SmartRawDataUsage[]>>();
            // A null descriptor array, not an empty one, marks an attribute that has only a
            // display name. Any code that reads the tuple's second item must test for null before
            // iterating or indexing it.
            AttrList.Add(1, new Tuple<string, SmartRawDataUsage[]>("UECC Count", null));
            AttrList.Add(2, new Tuple<string, SmartRawDataUsage[]>("Internal File Check", null));
            SmartRawDataUsage rawUsage = new SmartRawDataUsage();
            rawUsage.AttributeID = 5;
            // StartByte and EndByte are inclusive, so 5..8 is a four-byte field. Most counters in
            // both tables use this same span.
            rawUsage.StartByte = 5;
            rawUsage.EndByte = 8;
            rawUsage.Name = "Number of Retired Blocks";
            // The tuple's first item names the whole attribute, while the descriptor's Name labels
            // one field inside it, so the two strings can differ as they do here.
            AttrList.Add(5, new Tuple<string, SmartRawDataUsage[]>("Retired Block Count", new SmartRawDataUsage[] { rawUsage }));
            SmartRawDataUsage powerOnHours = new SmartRawDataUsage();
            // Attribute 9 holds two descriptors with the same AttributeID in one array. The array
            // keeps them in the order they are listed, with hours first and then seconds.
            powerOnHours.AttributeID = 9;
            powerOnHours.StartByte = 5;
            powerOnHours.EndByte = 8;
            powerOnHours.Name = "Total Number of Power-On-Hours";
            SmartRawDataUsage secondsSincePohUpdate = new SmartRawDataUsage();
            secondsSincePohUpdate.AttributeID = 9;
            // Continues right after powerOnHours. 9..11 is a three-byte field, so the two fields for
            // attribute 9 cover bytes 5 through 11 with no gap.
            secondsSincePohUpdate.StartByte = 9;
            secondsSincePohUpdate.EndByte = 11;
            secondsSincePohUpdate.Name = "Total Seconds since Last POH Update";
            AttrList.Add(9, new Tuple<string, SmartRawDataUsage[]>("Power-On Hours", new SmartRawDataUsage[] { powerOnHours, secondsSincePohUpdate }));
            SmartRawDataUsage cycles = new SmartRawDataUsage();
            cycles.AttributeID = 12;
            cycles.StartByte = 5;
            cycles.EndByte = 8;
            cycles.Name = "Cumulative Lifetime Power Cycle Count";
            AttrList.Add(12, new Tuple<string, SmartRawDataUsage[]>("Power Cycle Count", new SmartRawDataUsage[] { cycles }));
            SmartRawDataUsage ecc = new SmartRawDataUsage();
            ecc.AttributeID = 13;
            ecc.StartByte = 5;
            ecc.EndByte = 8;
            ecc.Name = "Count of Correctable ECC Errors";
            AttrList.Add(13, new Tuple<string, SmartRawDataUsage[]>("ECC Soft Error Rate", new SmartRawDataUsage[] { ecc }));
            SmartRawDataUsage waf = new SmartRawDataUsage();
            waf.AttributeID = 32;
            waf.StartByte = 5;
            waf.EndByte = 8;
            // The label states that the value is scaled by 100, and nothing here divides it. A raw
            // value of 250 is passed on as 250 under this label, which reads as a factor of 2.50.
            waf.Name = "Write Amplification multiplied by 100";
            AttrList.Add(32, new Tuple<string, SmartRawDataUsage[]>("Write Amplification", new SmartRawDataUsage[] { waf }));
            SmartRawDataUsage reserveBlkCount = new SmartRawDataUsage();
            reserveBlkCount.AttributeID = 170;
            reserveBlkCount.StartByte = 5;
            reserveBlkCount.EndByte = 8;
            reserveBlkCount.Name = "Reserved Block Count";
            AttrList.Add(170, new Tuple<string, SmartRawDataUsage[]>("Reserved Blocks Remaining", new SmartRawDataUsage[] { reserveBlkCount }));
            SmartRawDataUsage programFailCount = new SmartRawDataUsage();
            programFailCount.AttributeID = 171;
            programFailCount.StartByte = 5;
            programFailCount.EndByte = 8;
            programFailCount.Name = "Program Error Count";
            AttrList.Add(171, new Tuple<string, SmartRawDataUsage[]>("Program Fail Count", new SmartRawDataUsage[] { programFailCount }));
            SmartRawDataUsage eraseFailCount = new SmartRawDataUsage();
            eraseFailCount.AttributeID = 172;
            eraseFailCount.StartByte = 5;
            eraseFailCount.EndByte = 8;
            eraseFailCount.Name = "Erase Error Count";
            AttrList.Add(172, new Tuple<string, SmartRawDataUsage[]>("Erase Fail Count", new SmartRawDataUsage[] { eraseFailCount }));
            // This descriptor is created before the one for attribute 173 but added after it, and
            // only the key passed to Add matters. Dictionary does not promise any enumeration
            // order in any case, so a caller that needs ID order must sort the keys itself.
            SmartRawDataUsage powerLossCount = new SmartRawDataUsage();
            powerLossCount.AttributeID = 174;
            powerLossCount.StartByte = 5;
            powerLossCount.EndByte = 8;
            powerLossCount.Name = "Unexpected Power Loss Event Count";
            SmartRawDataUsage lifeUsed = new SmartRawDataUsage();
            lifeUsed.AttributeID = 173;
            lifeUsed.StartByte = 5;
            lifeUsed.EndByte = 8;
            lifeUsed.Name = "Percent of Drive Life Used";
            // Attribute 173 and attribute 245 both carry CalculatedItems.LifeUsed, so within this
            // table that code does not point to a single attribute ID.
            lifeUsed.ItemCode = CalculatedItems.LifeUsed;
            AttrList.Add(173, new Tuple<string, SmartRawDataUsage[]>("Percent Drive Life Used", new SmartRawDataUsage[] { lifeUsed }));
            AttrList.Add(174, new Tuple<string, SmartRawDataUsage[]>("Unexpected Power Loss Count", new SmartRawDataUsage[] { powerLossCount }));
            // 175 and 180 are name-only entries in both tables.
            AttrList.Add(175, new Tuple<string, SmartRawDataUsage[]>("Power Loss Protection Failure", null));
            SmartRawDataUsage lifeRemain = new SmartRawDataUsage();
            lifeRemain.AttributeID = 177;
            lifeRemain.StartByte = 5;
            lifeRemain.EndByte = 8;
            lifeRemain.Name = "Percent of Drive Life Remaining";
            AttrList.Add(177, new Tuple<string, SmartRawDataUsage[]>("Percent Drive Life Remaining", new SmartRawDataUsage[] { lifeRemain }));
            AttrList.Add(180, new Tuple<string, SmartRawDataUsage[]>("End-to-Error Detection/Correction Rate", null));
            // 181 and 182 reuse both the descriptor names and the tuple names of 171 and 172. Only
            // the key and the AttributeID tell each pair apart.
            SmartRawDataUsage progFailCountMsb = new SmartRawDataUsage();
            progFailCountMsb.AttributeID = 181;
            progFailCountMsb.StartByte = 5;
            progFailCountMsb.EndByte = 8;
            progFailCountMsb.Name = "Program Error Count";
            AttrList.Add(181, new Tuple<string, SmartRawDataUsage[]>("Program Fail Count", new SmartRawDataUsage[] { progFailCountMsb }));
            SmartRawDataUsage erFailCountMsb = new SmartRawDataUsage();
            erFailCountMsb.AttributeID = 182;
            erFailCountMsb.StartByte = 5;
            erFailCountMsb.EndByte = 8;
            erFailCountMsb.Name = "Erase Error Count";
            AttrList.Add(182, new Tuple<string, SmartRawDataUsage[]>("Erase Fail Count", new SmartRawDataUsage[] { erFailCountMsb }));
            SmartRawDataUsage currTemp = new SmartRawDataUsage();
            currTemp.AttributeID = 190;
            currTemp.StartByte = 5;
            // Attribute 190 is split into a two-byte current reading at bytes 5..6, followed by
            // single-byte low and high readings at 7 and 8. Together they cover the same 5..8 span
            // as the four-byte counters. A single-byte field has StartByte equal to EndByte.
            currTemp.EndByte = 6;
            currTemp.Name = "Current Temperature (C)";
            SmartRawDataUsage lowTemp = new SmartRawDataUsage();
            lowTemp.AttributeID = 190;
            lowTemp.StartByte = 7;
            lowTemp.EndByte = 7;
            lowTemp.Name = "Lowest Temperature Recorded since Last Power Cycle (C)";
            SmartRawDataUsage highTemp = new SmartRawDataUsage();
            highTemp.AttributeID = 190;
            highTemp.StartByte = 8;
            highTemp.EndByte = 8;
            highTemp.Name = "Highest Temperature Recorded since Last Power Cycle (C)";
            // The three descriptors sit in byte order: current, lowest, highest.
            AttrList.Add(190, new Tuple<string, SmartRawDataUsage[]>("Drive Temperature Warning", new SmartRawDataUsage[] { currTemp, lowTemp, highTemp }));
            SmartRawDataUsage curTemp = new SmartRawDataUsage();
            curTemp.AttributeID = 194;
            curTemp.StartByte = 5;
            curTemp.EndByte = 6;
            curTemp.Name = "Current Temperature (C)";
            // Attribute 194 uses the same byte layout as 190, but only the 194 descriptors are
            // given CalculatedItems codes; none is assigned for 190.
            curTemp.ItemCode = CalculatedItems.CurrentTemperature;
            SmartRawDataUsage lowestTemp = new SmartRawDataUsage();
            lowestTemp.AttributeID = 194;
            lowestTemp.StartByte = 7;
            lowestTemp.EndByte = 7;
            // The labels are what tell the two temperature attributes apart: 190 reports extremes
            // since the last power cycle, and 194 reports them since first power-on.
            lowestTemp.Name = "Lowest Temperature Recorded since First Power-On (C)";
            lowestTemp.ItemCode = CalculatedItems.LowestTemperature;
            SmartRawDataUsage maxTemp = new SmartRawDataUsage();
            maxTemp.AttributeID = 194;
            maxTemp.StartByte = 8;
            maxTemp.EndByte = 8;
            maxTemp.Name = "Highest Temperature Recorded since First Power-On (C)";
            maxTemp.ItemCode = CalculatedItems.MaxTemperature;
            AttrList.Add(194, new Tuple<string, SmartRawDataUsage[]>("Drive Temperature", new SmartRawDataUsage[] { curTemp, lowestTemp, maxTemp }));
            SmartRawDataUsage uncorrectableErrorCount = new SmartRawDataUsage();
            uncorrectableErrorCount.AttributeID = 195;
            uncorrectableErrorCount.StartByte = 5;
            uncorrectableErrorCount.EndByte = 8;
            uncorrectableErrorCount.Name = "Number of Uncorrectable Errors";
            AttrList.Add(195, new Tuple<string, SmartRawDataUsage[]>("Uncorrectable Error Count", new SmartRawDataUsage[] { uncorrectableErrorCount }));
            SmartRawDataUsage reallocatedSectorCount = new SmartRawDataUsage();
            reallocatedSectorCount.AttributeID = 196;
            reallocatedSectorCount.StartByte = 5;
            reallocatedSectorCount.EndByte = 8;
            reallocatedSectorCount.Name = "Number of Blocks Reallocated";
            AttrList.Add(196, new Tuple<string, SmartRawDataUsage[]>("Reallocation Event Count", new SmartRawDataUsage[] { reallocatedSectorCount }));
            // 197 and 202 appear only in this table; the Pegasus table has neither ID.
            AttrList.Add(197, new Tuple<string, SmartRawDataUsage[]>("Current Pending Sector Count", null));
            AttrList.Add(198, new Tuple<string, SmartRawDataUsage[]>("Offline Scan Uncorrectable Count", null));
            AttrList.Add(199, new Tuple<string, SmartRawDataUsage[]>("UDMA CRC Error", null));
            AttrList.Add(202, new Tuple<string, SmartRawDataUsage[]>("Exception Mode Status", null));
            // In this table 233 has no descriptors. The Pegasus table maps the same ID to a
            // NAND-writes counter with a bytes 5..8 descriptor.
            AttrList.Add(233, new Tuple<string, SmartRawDataUsage[]>("PE Cycle count", null));
            SmartRawDataUsage totalDataWritten = new SmartRawDataUsage();
            totalDataWritten.AttributeID = 241;
            totalDataWritten.StartByte = 5;
            totalDataWritten.EndByte = 8;
            // No scaling is applied here. A raw value of 10 is passed on as 10, and the label
            // gives the unit as 64GB increments, so that value reads as 640GB. Attribute 242
            // follows the same pattern for reads.
            totalDataWritten.Name = "Number of 64GB Increments Written by the Host";
            AttrList.Add(241, new Tuple<string, SmartRawDataUsage[]>("Lifetime Bytes Written by Host", new SmartRawDataUsage[] { totalDataWritten }));
            SmartRawDataUsage totalDataRead = new SmartRawDataUsage();
            totalDataRead.AttributeID = 242;
            totalDataRead.StartByte = 5;
            totalDataRead.EndByte = 8;
            totalDataRead.Name = "Number of 64GB Increments Read by the Host";
            AttrList.Add(242, new Tuple<string, SmartRawDataUsage[]>("Lifetime Bytes Read by Host", new SmartRawDataUsage[] { totalDataRead }));
            SmartRawDataUsage PercentDriveLifeUsed = new SmartRawDataUsage();
            PercentDriveLifeUsed.AttributeID = 245;
            PercentDriveLifeUsed.StartByte = 5;
            PercentDriveLifeUsed.EndByte = 8;
            // ItemCode is set before Name here, unlike in the other descriptors; the order of
            // these property assignments has no effect.
            PercentDriveLifeUsed.ItemCode = CalculatedItems.LifeUsed;
            PercentDriveLifeUsed.Name = "Percent of Drive Life Used";
            AttrList.Add(245, new Tuple<string, SmartRawDataUsage[]>("Percent Drive Life Used", new SmartRawDataUsage[] { PercentDriveLifeUsed }));
            // A fresh dictionary is returned on each call, and nothing caches it between reads of
            // _AttributeDict.
            return AttrList;
        }

        /// <summary>
        /// Builds the table for every product other than CloudSpeed1K. Most IDs it shares with the
        /// CloudSpeed1K table have identical byte layouts and labels; the exceptions are 1, which
        /// has a different display name, and 233, which has a descriptor here. It also adds more
        /// name-only IDs and omits 197 and 202. The two builders share no code, so a change to a
        /// shared attribute's layout has to be made in both.
        /// </summary>
        private static Dictionary<int, Tuple<string, SmartRawDataUsage[]>> GetPegasusAttrList()
        {

            Dictionary<int, Tuple<string, SmartRawDataUsage[]>> AttrList = new Dictionary<int, Tuple<string, SmartRawDataUsage[]>>();
            // Same ID as in the CloudSpeed1K table, but with a different display name.
            AttrList.Add(1, new Tuple<string, SmartRawDataUsage[]>("Lifetime UECC Count", null));
            AttrList.Add(2, new Tuple<string, SmartRawDataUsage[]>("Internal File Check", null));
            SmartRawDataUsage rawUsage = new SmartRawDataUsage();
            rawUsage.AttributeID = 5;
            rawUsage.StartByte = 5;
            rawUsage.EndByte = 8;
            rawUsage.Name = "Number of Retired Blocks";
            AttrList.Add(5, new Tuple<string, SmartRawDataUsage[]>("Retired Block Count", new SmartRawDataUsage[] { rawUsage }));
            SmartRawDataUsage powerOnHours = new SmartRawDataUsage();
            powerOnHours.AttributeID = 9;
            powerOnHours.StartByte = 5;
            powerOnHours.EndByte = 8;
            powerOnHours.Name = "Total Number of Power-On-Hours";
            SmartRawDataUsage secondsSincePohUpdate = new SmartRawDataUsage();
            secondsSincePohUpdate.AttributeID = 9;
            // Same two-field split as the CloudSpeed1K table: hours in bytes 5..8, then seconds in
            // the three bytes 9..11, with no gap between them.
            secondsSincePohUpdate.StartByte = 9;
            secondsSincePohUpdate.EndByte = 11;
            secondsSincePohUpdate.Name = "Total Seconds since Last POH Update";
            AttrList.Add(9, new Tuple<string, SmartRawDataUsage[]>("Power-On Hours", new SmartRawDataUsage[] { powerOnHours, secondsSincePohUpdate }));
            SmartRawDataUsage cycles = new SmartRawDataUsage();
            cycles.AttributeID = 12;
            cycles.StartByte = 5;
            cycles.EndByte = 8;
            cycles.Name = "Cumulative Lifetime Power Cycle Count";
            AttrList.Add(12, new Tuple<string, SmartRawDataUsage[]>("Power Cycle Count", new SmartRawDataUsage[] { cycles }));
            SmartRawDataUsage ecc = new SmartRawDataUsage();
            ecc.AttributeID = 13;
            ecc.StartByte = 5;
            ecc.EndByte = 8;
            ecc.Name = "Count of Correctable ECC Errors";
            AttrList.Add(13, new Tuple<string, SmartRawDataUsage[]>("ECC Soft Error Rate", new SmartRawDataUsage[] { ecc }));
            SmartRawDataUsage waf = new SmartRawDataUsage();
            waf.AttributeID = 32;
            waf.StartByte = 5;
            waf.EndByte = 8;
            // Same scaled-by-100 label as the CloudSpeed1K table; a raw 250 still reads as 2.50
            // under it.
            waf.Name = "Write Amplification multiplied by 100";
            AttrList.Add(32, new Tuple<string, SmartRawDataUsage[]>("Write Amplification", new SmartRawDataUsage[] { waf }));
            // 33 sits next to 32 but has no descriptor, so only 32 carries byte ranges for write
            // amplification.
            AttrList.Add(33, new Tuple<string, SmartRawDataUsage[]>("Write Amplification Factor", null));
            SmartRawDataUsage reserveBlkCount = new SmartRawDataUsage();
            reserveBlkCount.AttributeID = 170;
            reserveBlkCount.StartByte = 5;
            reserveBlkCount.EndByte = 8;
            reserveBlkCount.Name = "Reserved Block Count";
            AttrList.Add(170, new Tuple<string, SmartRawDataUsage[]>("Reserved Blocks Remaining", new SmartRawDataUsage[] { reserveBlkCount }));
            SmartRawDataUsage programFailCount = new SmartRawDataUsage();
            programFailCount.AttributeID = 171;
            programFailCount.StartByte = 5;
            programFailCount.EndByte = 8;
            programFailCount.Name = "Program Error Count";
            AttrList.Add(171, new Tuple<string, SmartRawDataUsage[]>("Program Fail Count", new SmartRawDataUsage[] { programFailCount }));
            SmartRawDataUsage eraseFailCount = new SmartRawDataUsage();
            eraseFailCount.AttributeID = 172;
            eraseFailCount.StartByte = 5;
            eraseFailCount.EndByte = 8;
            eraseFailCount.Name = "Erase Error Count";
            AttrList.Add(172, new Tuple<string, SmartRawDataUsage[]>("Erase Fail Count", new SmartRawDataUsage[] { eraseFailCount }));
            SmartRawDataUsage lifeUsed = new SmartRawDataUsage();
            lifeUsed.AttributeID = 173;
            lifeUsed.StartByte = 5;
            lifeUsed.EndByte = 8;
            lifeUsed.Name = "Percent of Drive Life Used";
            // As in the CloudSpeed1K table, attribute 245 further down carries this same LifeUsed
            // code.
            lifeUsed.ItemCode = CalculatedItems.LifeUsed;
            AttrList.Add(173, new Tuple<string, SmartRawDataUsage[]>("Percent Drive Life Used", new SmartRawDataUsage[] { lifeUsed }));
            SmartRawDataUsage powerLossCount = new SmartRawDataUsage();
            powerLossCount.AttributeID = 174;
            powerLossCount.StartByte = 5;
            powerLossCount.EndByte = 8;
            powerLossCount.Name = "Unexpected Power Loss Event Count";
            AttrList.Add(174, new Tuple<string, SmartRawDataUsage[]>("Unexpected Power Loss Count", new SmartRawDataUsage[] { powerLossCount }));
            AttrList.Add(175, new Tuple<string, SmartRawDataUsage[]>("Power Loss Protection Failure", null));
            SmartRawDataUsage lifeRemain = new SmartRawDataUsage();
            lifeRemain.AttributeID = 177;
            lifeRemain.StartByte = 5;
            lifeRemain.EndByte = 8;
            lifeRemain.Name = "Percent of Drive Life Remaining";
            AttrList.Add(177, new Tuple<string, SmartRawDataUsage[]>("Percent Drive Life Remaining", new SmartRawDataUsage[] { lifeRemain }));
            // A name-only entry that exists only in this table.
            AttrList.Add(178, new Tuple<string, SmartRawDataUsage[]>("SSD Life Left (upto 0.01%%)", null));
            AttrList.Add(180, new Tuple<string, SmartRawDataUsage[]>("End-to-Error Detection/Correction Rate", null));
            SmartRawDataUsage progFailCountMsb = new SmartRawDataUsage();
            progFailCountMsb.AttributeID = 181;
            progFailCountMsb.StartByte = 5;
            progFailCountMsb.EndByte = 8;
            progFailCountMsb.Name = "Program Error Count";
            AttrList.Add(181, new Tuple<string, SmartRawDataUsage[]>("Program Fail Count", new SmartRawDataUsage[] { progFailCountMsb }));
            SmartRawDataUsage erFailCountMsb = new SmartRawDataUsage();
            erFailCountMsb.AttributeID = 182;
            erFailCountMsb.StartByte = 5;
            erFailCountMsb.EndByte = 8;
            erFailCountMsb.Name = "Erase Error Count";
            AttrList.Add(182, new Tuple<string, SmartRawDataUsage[]>("Erase Fail Count", new SmartRawDataUsage[] { erFailCountMsb }));
            // 183 and 184 are name-only entries that exist only in this table.
            AttrList.Add(183, new Tuple<string, SmartRawDataUsage[]>("Lifetime Link Rate Downgrade Count", null));
            AttrList.Add(184, new Tuple<string, SmartRawDataUsage[]>("End-to-End Error Detection Count", null));
            SmartRawDataUsage currTemp = new SmartRawDataUsage();
            currTemp.AttributeID = 190;
            currTemp.StartByte = 5;
            currTemp.EndByte = 6;
            currTemp.Name = "Current Temperature (C)";
            SmartRawDataUsage lowTemp = new SmartRawDataUsage();
            lowTemp.AttributeID = 190;
            lowTemp.StartByte = 7;
            lowTemp.EndByte = 7;
            lowTemp.Name = "Lowest Temperature Recorded since Last Power Cycle (C)";
            SmartRawDataUsage highTemp = new SmartRawDataUsage();
            highTemp.AttributeID = 190;
            highTemp.StartByte = 8;
            highTemp.EndByte = 8;
            highTemp.Name = "Highest Temperature Recorded since Last Power Cycle (C)";
            // Same three-field temperature layout as the CloudSpeed1K table: bytes 5..6, then 7,
            // then 8.
            AttrList.Add(190, new Tuple<string, SmartRawDataUsage[]>("Drive Temperature Warning", new SmartRawDataUsage[] { currTemp, lowTemp, highTemp }));
            // 191 and 192 are name-only entries, and both exist only in this table.
            AttrList.Add(191, new Tuple<string, SmartRawDataUsage[]>("Clean Shutdown Count", null));
            AttrList.Add(192, new Tuple<string, SmartRawDataUsage[]>("Unclean Shutdown Count", null));
            SmartRawDataUsage curTemp = new SmartRawDataUsage();
            curTemp.AttributeID = 194;
            curTemp.StartByte = 5;
            curTemp.EndByte = 6;
            curTemp.Name = "Current Temperature (C)";
            // Only the 194 descriptors get CalculatedItems codes in this table too.
            curTemp.ItemCode = CalculatedItems.CurrentTemperature;
            SmartRawDataUsage lowestTemp = new SmartRawDataUsage();
            lowestTemp.AttributeID = 194;
            lowestTemp.StartByte = 7;
            lowestTemp.EndByte = 7;
            lowestTemp.Name = "Lowest Temperature Recorded since First Power-On (C)";
            lowestTemp.ItemCode = CalculatedItems.LowestTemperature;
            SmartRawDataUsage maxTemp = new SmartRawDataUsage();
            maxTemp.AttributeID = 194;
            maxTemp.StartByte = 8;
            maxTemp.EndByte = 8;
            maxTemp.Name = "Highest Temperature Recorded since First Power-On (C)";
            maxTemp.ItemCode = CalculatedItems.MaxTemperature;
            AttrList.Add(194, new Tuple<string, SmartRawDataUsage[]>("Drive Temperature", new SmartRawDataUsage[] { curTemp, lowestTemp, maxTemp }));
            SmartRawDataUsage uncorrectableErrorCount = new SmartRawDataUsage();
            uncorrectableErrorCount.AttributeID = 195;
            uncorrectableErrorCount.StartByte = 5;
            uncorrectableErrorCount.EndByte = 8;
            uncorrectableErrorCount.Name = "Number of Uncorrectable Errors";
            AttrList.Add(195, new Tuple<string, SmartRawDataUsage[]>("Uncorrectable Error Count", new SmartRawDataUsage[] { uncorrectableErrorCount }));
            SmartRawDataUsage reallocatedSectorCount = new SmartRawDataUsage();
            reallocatedSectorCount.AttributeID = 196;
            reallocatedSectorCount.StartByte = 5;
            reallocatedSectorCount.EndByte = 8;
            reallocatedSectorCount.Name = "Number of Blocks Reallocated";
            AttrList.Add(196, new Tuple<string, SmartRawDataUsage[]>("Reallocation Event Count", new SmartRawDataUsage[] { reallocatedSectorCount }));
            // Unlike the CloudSpeed1K table, this one has no 197 entry, so a lookup of 197 with
            // the indexer throws KeyNotFoundException, while TryGetValue returns false.
            AttrList.Add(198, new Tuple<string, SmartRawDataUsage[]>("Offline Scan Uncorrectable Count", null));
            AttrList.Add(199, new Tuple<string, SmartRawDataUsage[]>("UDMA CRC Error", null));
            // IDs 204 through 211 are all name-only here, and none of them has byte ranges.
            AttrList.Add(204, new Tuple<string, SmartRawDataUsage[]>("Average Block - Erase Count", null));
            AttrList.Add(205, new Tuple<string, SmartRawDataUsage[]>("Read retry enable count", null));
            AttrList.Add(206, new Tuple<string, SmartRawDataUsage[]>("Successful Raid Recovery Count", null));
            AttrList.Add(207, new Tuple<string, SmartRawDataUsage[]>("Trimmed Sector Count", null));
            AttrList.Add(211, new Tuple<string, SmartRawDataUsage[]>("Read Disturb Reallocation Events", null));
            SmartRawDataUsage totalNandWrites = new SmartRawDataUsage();
            totalNandWrites.AttributeID = 233;
            totalNandWrites.StartByte = 5;
            totalNandWrites.EndByte = 8;
            // Unlike in the CloudSpeed1K table, 233 here has a descriptor with the usual four-byte
            // span. The label gives the unit as 64GB increments, so a raw value of 3 reads as
            // 192GB.
            totalNandWrites.Name = "Number of 64GB Increments NAND Writes";
            AttrList.Add(233, new Tuple<string, SmartRawDataUsage[]>("Lifetime NAND Writes", new SmartRawDataUsage[] { totalNandWrites }));
            // 235, 244 and 253 are name-only entries found only in this table.
            AttrList.Add(235, new Tuple<string, SmartRawDataUsage[]>("Capacitor Health", null));
            SmartRawDataUsage totalDataWritten = new SmartRawDataUsage();
            totalDataWritten.AttributeID = 241;
            totalDataWritten.StartByte = 5;
            totalDataWritten.EndByte = 8;
            totalDataWritten.Name = "Number of 64GB Increments Written by the Host";
            AttrList.Add(241, new Tuple<string, SmartRawDataUsage[]>("Lifetime Bytes Written by Host", new SmartRawDataUsage[] { totalDataWritten }));
            SmartRawDataUsage totalDataRead = new SmartRawDataUsage();
            totalDataRead.AttributeID = 242;
            totalDataRead.StartByte = 5;
            totalDataRead.EndByte = 8;
            totalDataRead.Name = "Number of 64GB Increments Read by the Host";
            AttrList.Add(242, new Tuple<string, SmartRawDataUsage[]>("Lifetime Bytes Read by Host", new SmartRawDataUsage[] { totalDataRead }));
            AttrList.Add(244, new Tuple<string, SmartRawDataUsage[]>("Lifetime Thermal Throttle Activations", null));
            SmartRawDataUsage PercentDriveLifeUsed = new SmartRawDataUsage();
            PercentDriveLifeUsed.AttributeID = 245;
            PercentDriveLifeUsed.StartByte = 5;
            PercentDriveLifeUsed.EndByte = 8;
            // Same LifeUsed code as attribute 173 in this table.
            PercentDriveLifeUsed.ItemCode = CalculatedItems.LifeUsed;
            PercentDriveLifeUsed.Name = "Percent of Drive Life Used";
            AttrList.Add(245, new Tuple<string, SmartRawDataUsage[]>("Percent Drive Life Used", new SmartRawDataUsage[] { PercentDriveLifeUsed }));
            // This is the last entry added; the method then returns the newly built dictionary,
            // which is never null.
            AttrList.Add(253, new Tuple<string, SmartRawDataUsage[]>("SPI Tests Remaining", null));
            return AttrList;
        }
    }
}
