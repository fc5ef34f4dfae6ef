using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>
    /// Stores platform-specific extras to be sent to a given mediation network.
    /// </summary>
    public abstract class MediationExtras
    {
        /// <summary>
        /// Extra parameters for this mediation extra
        /// </summary>
        /// <value>The extras.</value>
        public Dictionary<string, string> Extras { get; protected set; }


        /// <summary>
        /// Name of the Android class that extends NetworkExtras.
        /// </summary>
        public abstract string AndroidMediationExtraBuilderClassName
        {
            get;
        }

        /// <summary>
        /// Name of the iOS class that extends NetworkExtras.
        /// </summary>
        public abstract string IOSMediationExtraBuilderClassName
        {
            get;
        }

        /// <summary>
        /// Extras starts as an empty dictionary, so subclasses can add keys without first checking
        /// for null.
        /// </summary>
        public MediationExtras()
        {
            this.Extras = new Dictionary<string, string>();
        }
    }
}
