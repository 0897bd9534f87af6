/*
 * Defines update notice outcomes: Cancel is 0, Ok is 1.
 */
using System.Windows;
using LANVOVIK.Guide.Window;

namespace LANVOVIK
{
    public enum UpdateNoticeState
    {
        Cancel = 0,
        Ok     = 1
    }
}
