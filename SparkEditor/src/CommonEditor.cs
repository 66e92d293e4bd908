/*
 * Shared enums for the editor: chart formula kinds with fixed numeric codes, the kind of item to
 * insert, the host application, and a flags set of accepted input kinds.
 */
using System;
using System.Drawing;
using SparkLines;

using Pelmerel.SparkExport;

namespace SparkEditor
{
    /// <summary>
    /// Each member has an explicit number, so reordering or inserting members leaves existing codes
    /// unchanged; None is 0, the enum's default value.
    /// </summary>
    public enum FormulaTypeEnum
    {
        None = 0,
        ColLine = 1,
        ColBar = 2,
        ColLinePoint = 3,
        ColPoint = 4,
        ColWinLose = 5,
        ColPie = 6,
        Line = 7,
        LineScaledMM = 8,
        LineScaled = 9,
        Bar = 10,
        BarScaledMM = 11,
        BarScaled = 12,
        Dots = 13,
        DotsScaledMM = 14,
        DotsScaled = 15,
        LineDots = 16,
        LineDotsScaledMM = 17,
        LineDotsScaled = 18,
        Pie = 19,
        Whisker = 20,
        ColHorBar = 21,
        HorBar = 22,
        ColHorBarOutline = 23,
        HorBarOutline = 24,
        ColBarOutline = 25,
        BarOutline = 26,
        BarOutlineScaledMM = 27,
        BarOutlineScaled = 28,
        ColBarNarrow = 29,
        BarNarrow = 30,
        BarNarrowScaledMM = 31,
        BarNarrowScaled = 32,
        ColBarNarrowOutline = 33,
        BarNarrowOutline = 34,
        BarNarrowOutlineScaledMM = 35,
        BarNarrowOutlineScaled = 36,
    };


    public enum InsertTypeEnum
    {
        Font,
        Image,
        Formula,
        FormulaMono
    }

    public enum WhichHostEnum
    {
        None,
        Excel,
        Word,
        PowerPoint,
    }

    /// <summary>
    /// Members are distinct powers of two so they combine with bitwise OR, e.g. SingleCell |
    /// MultiCell = 12.
    /// </summary>
    [Flags]
    public enum ValidFor
    {
        Numeric = 1,
        NumericMulti = 2,
        SingleCell = 4,
        MultiCell = 8,
        Name = 16
    }
}
