/*
 * Event data holding one settable localized price string for handlers.
 */
using System;

namespace ZalnoVex
{
    public class PriceReceivedEventArgs : EventArgs
    {
        public string LocalizedPrice { get; set; }
        public PriceReceivedEventArgs() { }
    }
}
