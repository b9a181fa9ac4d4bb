/*
 * Describes one sub-option of a concession modifier, built from JSON through its only constructor
 * and exposed as get-only properties. Several flags are derived lazily from the first entry of the
 * options list: each flag property tests one bit position with IsBitSet on first read and caches
 * the answer in a nullable field. The constructor reads the initially-selected flag to seed the
 * mutable isSelected state, which stays out of JSON. Clone builds a new instance with its own copy
 * of the options list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalteNo;
using System.Collections.Generic;
using System.Text.Json;
using JalteNo.Extensions;

namespace LanlaNex.API2.Concession
{
    public class ConcessionModifer_Sub
    {

        /// <summary>
        /// Mutable selection state kept only in memory; it starts equal to isInitiallySelected and
        /// is never serialized.
        /// </summary>
        [JsonIgnore] public bool isSelected;


        [JsonProperty("itemId")] public long itemId { get; }
        [JsonProperty("subId")] public long subId { get; }
        [JsonProperty("displayText")] public string displayText { get; }
        [JsonProperty("extraPricex100")] public int extraPricex100 { get; }
        [JsonProperty("options")] public List<int> options { get; }
        [JsonProperty("sortIndex")] public int sortIndex { get; }
        [JsonProperty("subModifyDatabaseId")] public long subModifyDatabaseId { get; }
        [JsonProperty("subText")] public string subText { get; }
        [JsonProperty("amountx100")] public int amountx100 { get; }
        [JsonProperty("cooktimeSecs")] public int cooktimeSecs { get; }


        public int GetCookTime => cooktimeSecs;


        /// <summary>
        /// Copies the options entries into a fresh list so later edits to either list do not reach
        /// the other; the other fields are passed through unchanged. isSelected is not copied: the
        /// constructor resets it from the flag bit, so a clone of a deselected item can come back
        /// selected.
        /// </summary>
        public static ConcessionModifer_Sub Clone(ConcessionModifer_Sub sub)
        {


            List<int> opts = new();
            foreach(var i in sub.options)
                opts.Add(i);

            return new ConcessionModifer_Sub
                (sub.itemId, sub.subId, sub.displayText, sub.extraPricex100,
                opts, sub.sortIndex, sub.subModifyDatabaseId, sub.subText, sub.amountx100, sub.cooktimeSecs);

        }

        /// <summary>
        /// Null until the first read, then fixed, so later changes to options are not reflected. An
        /// empty options list gives false rather than throwing; the other flag properties below
        /// follow the same pattern with other bit positions.
        /// </summary>
        private bool? _isInitiallySelected;
        public bool isInitiallySelected { 
            get {
                if (!_isInitiallySelected.HasValue)
                {
                    if (options.Count > 0)
                        _isInitiallySelected = options[0].IsBitSet(0);
                    else
                        _isInitiallySelected = false;
                }
                return _isInitiallySelected.Value;
            }
        }

        private bool? _isSpecialItem;
        public bool isSpecialItem {
            get {
                if (!_isSpecialItem.HasValue)
                {
                    if (options.Count > 0)
                        _isSpecialItem = options[0].IsBitSet(1);
                    else
                        _isSpecialItem = false;
                }
                return _isSpecialItem.Value;
            }
        }

        private bool? _hideInRegister;
        public bool hideInRegister {
            get
            {
                if (!_hideInRegister.HasValue)
                {
                    if (options.Count > 0)
                        _hideInRegister = options[0].IsBitSet(2);
                    else
                        _hideInRegister = false;
                }
                return _hideInRegister.Value;
            }
        }

        /// <summary>
        /// Reads bit position 5; positions 3 and 4 are not read by this class.
        /// </summary>
        private bool? _notFreeParentReward;
        public bool notFreeParentReward {
            get
            {
                if(!_notFreeParentReward.HasValue)
                {
                    if (options.Count > 0)
                        _notFreeParentReward = options[0].IsBitSet(5);
                    else
                        _notFreeParentReward = false;
                }
                return _notFreeParentReward.Value;
            }
        }

        private bool? _disableRewardRedemption;
        public bool disableRewardRedemption {
            get
            {
                if (!_disableRewardRedemption.HasValue)
                {
                    if (options.Count > 0)
                        _disableRewardRedemption = options[0].IsBitSet(6);
                    else
                        _disableRewardRedemption = false;
                }
                return _disableRewardRedemption.Value;
            }
        }



        /// <summary>
        /// Json.NET binds this constructor because it is the only public one, matching parameter
        /// names to the JSON keys. options must be non-null, because a null list makes the
        /// isInitiallySelected read below throw.
        /// </summary>
        public ConcessionModifer_Sub(long itemId, long subId, string displayText, int extraPricex100, List<int> options, int sortIndex, long subModifyDatabaseId, string subText, int amountx100, int cooktimeSecs)
        {
            this.itemId = itemId;
            this.subId = subId;
            this.displayText = displayText;
            this.extraPricex100 = extraPricex100;
            this.options = options;
            this.sortIndex = sortIndex;
            this.subModifyDatabaseId = subModifyDatabaseId;
            this.subText = subText;
            this.amountx100 = amountx100;
            // Must come after options is assigned, since the flag getter reads options; this first
            // read also fills the cache.
            this.isSelected = this.isInitiallySelected;
            this.cooktimeSecs = cooktimeSecs;
        }
    }
}
