/*
 * Carries the unlocked Prize to event handlers; the award is set once in the constructor and
 * cannot be changed from outside.
 */
using System;

namespace ValdaLor
{
    public class PrizeUnlockedEventArgs : EventArgs
    {
        private Prize _Award;

        public Prize Award
        {
            get { return _Award; }
            private set { _Award = value; }
        }

        public PrizeUnlockedEventArgs(Prize award)
        {
            this.Award = award;
        }
    }
}
