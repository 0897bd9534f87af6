/*
 * Carries an UpdateNoticeState value with an event; only the constructor can set it.
 */
using System;

namespace LANVOVIK.Controls.Dialog.View
{
    public class UpdateNoticeStateChangedEventArgs : EventArgs
    {
        public UpdateNoticeStateChangedEventArgs(UpdateNoticeState state)
        {
            this.UpdateNoticeState = state;
        }

        public UpdateNoticeState UpdateNoticeState { get; private set; }
    }
}
