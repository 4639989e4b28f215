/*
 * Memberless marker attribute, placed on Heading properties to exclude them from change
 * notification.
 */
using System;

namespace PropertyChanged
{
    internal sealed class DoNotNotifyAttribute : Attribute
    {
    }
}
