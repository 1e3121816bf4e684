/*
 * Event data telling handlers, through one flag, whether a purchase succeeded.
 */
using System;

namespace ZalnoVex
{
    public class PurchaseFinishedEventArgs : EventArgs
    {
        public bool Succeeded { get; set; }
        public PurchaseFinishedEventArgs() { }
    }
}
