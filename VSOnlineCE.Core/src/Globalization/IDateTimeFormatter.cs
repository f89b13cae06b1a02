/*
 * Contract for turning a DateTime value into display text.
 */
using System;

namespace VSOnlineCE.Core.Globalization
{
    public interface IDateTimeFormatter
    {
        string Format(DateTime dateTime);
    }
}
