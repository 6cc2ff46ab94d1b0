/*
 * Declares a navigation button enum whose only value, Exit, is zero.
 */
using System;

namespace Shared.Enum
{
    public enum NavigationButtonEnum
    {
        Exit = 0
    }
}
