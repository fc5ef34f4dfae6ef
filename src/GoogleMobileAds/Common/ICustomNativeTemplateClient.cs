/*
 * Access to a loaded custom native template ad: its template id, text and image assets looked up
 * by name, and reporting of clicks and impressions.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// ICustomNativeTemplateClient interface.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();  

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
