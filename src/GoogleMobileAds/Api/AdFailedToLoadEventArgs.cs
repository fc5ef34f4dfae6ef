/*
 * Event data for an ad load failure, holding one settable message string.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        private string _message;
        public string Message { get => _message; set => _message = value; }
    }
}
