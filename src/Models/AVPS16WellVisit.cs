/*
 * Holds integer answers for a ProviderId with an Active flag and creation and change stamps; it
 * holds data only and checks nothing.
 */
namespace Unity_MVC6.Models
{
    using System;
    
    public partial class AVPS16WellVisit
    {
        public int AVPS16WellVisitId { get; set; }
        public int ProviderId { get; set; }
        public int ACWYBoostRecCt { get; set; }
        /// <summary>
        /// The MenB fields are Nullable&lt;int&gt; and may be null, while the other int fields read
        /// 0 when unset, so a 0 there cannot be told apart from a given 0.
        /// </summary>
        public Nullable<int> MenBRecCt { get; set; }
        public int VaccTimePct { get; set; }
        public int VaccRecTimeId { get; set; }
        public int RecomConf_ACWY { get; set; }
        public Nullable<int> RecomConf_MenB { get; set; }
        public int RecomConf_GenderDiffId { get; set; }
        public int AddrQues_ACWY { get; set; }
        public Nullable<int> AddrQues_MenB { get; set; }
        public int AddrQues_GenderDiffId { get; set; }
        public int FirstVisitRec_ACWY { get; set; }
        public Nullable<int> FirstVisitRec_MenB { get; set; }
        public int FirstVisitRec_GenderLikeId { get; set; }
        public bool Active { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
