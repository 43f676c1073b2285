using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Asset keys for GetText and GetImageByteArray come from GetAvailableAssetNames.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Gets the template ID of a custom native template ad's creative.
        string GetTemplateId();

        // Get image asset in the form of byte array.
        byte[] GetImageByteArray(string key);

        // Get the names of the available assets.
        List<string> GetAvailableAssetNames();

        // Get text asset for a given key.
        string GetText(string key);

        // Performs a click on an asset in a custom native template ad's creative.
        void PerformClick(string assetName);

        // Records impression for a custom native template ad.
        void RecordImpression();
    }
}
