/*
 * Declares the bit-flag set of parser kinds and the interfaces that parsers and their describing
 * attributes implement. Combined kinds such as Aamva and All are ORs of single-bit values.
 */
using System;


namespace SELVARIA
{
    [Flags]
    public enum ParserType
    {
        Unknown = 0x000,

        AamvaMagneticStripe = 0x001,
        AamvaPDF417 = 0x002,
        Aamva = AamvaMagneticStripe| AamvaPDF417,

        HealthCard = 0x4, 
        CommonAccessCard = 0x8,
        MRZ = 0x10,


        CountrySpecial = 0x20,
        /// <summary>
        /// OR of every single-bit kind: 0x01|0x02|0x04|0x08|0x10|0x20 = 0x3F.
        /// </summary>
        All = Aamva | HealthCard | CommonAccessCard | MRZ | CountrySpecial,
    }

    internal interface IParser
    {
        ParserResult Parse(string normalizedText, string scannedText);
    }

    internal interface IParserAttribute
    {
        int Priority { get; }
        string Version { get; }
        string Guid { get; }
        ParserType ParserType { get; }
    }

    public delegate bool WhereDelegate<T>(T item);



}
