/*
 * A plain list of DateTime values that adds no members of its own.
 */
using System.Collections.Generic;
using System;

namespace WellaVio.Types
{
    public class DateList : List<DateTime>
    {
    }
}
