/*
 * Groups constants: an enum of four privacy-info access statuses numbered 0 to 3, and three
 * integer SDK zone codes, foreign 0, China 1 and auto 2.
 */
using UnityEngine.Purchasing;

using UnityEngine;

using PolyXXJSON;

namespace Polymer
{
        public class UPConstant
        {
            public enum UPAccessPrivacyInfoStatusEnum
            {

                UPAccessPrivacyInfoStatusUnkown = 0,

                UPAccessPrivacyInfoStatusAccepted = 1,

                UPAccessPrivacyInfoStatusDefined = 2,

                UPAccessPrivacyInfoStatusFailed = 3

            }

            public const int SDKZONE_FOREIGN = 0;
            public const int SDKZONE_CHINA = 1;
            public const int SDKZONE_AUTO = 2;
        }
}
