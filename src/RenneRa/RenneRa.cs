/*
 * Declares three enums whose members number upward from 0 with no gaps, so the trailing _num of
 * each equals the count of members before it and changes whenever a member is added or removed.
 */
using System.Windows.Forms;

using StringLibrary;

namespace RenneRa
{
    /// <summary>
    /// Values run from InformativeTag at 0 to SeeAlso_DefinitionNumeral at 28, giving _num 29;
    /// inserting a member mid-list shifts every later value.
    /// </summary>
    public enum enuDefinitionContentType
    {
        InformativeTag = 0,
        SimilarWordsList,
        SimilarWord,
        ExactMatches,

        WordEntry_Heading,
        WordEntry_Definition,
        WordEntry_Definition_Numeral,
        WordEntry_Definition_Lettered,
        WordEntry_Numeral,
        WordEntry_LetteredExamples_Heading,
        SubEntry,
        Example_IrishSentence,
        Example_EnglishSentence,

        RelatedMatches,
        SameAsPrevious,
        Tip,
        punctuation,
        Text_regular,
        Text_Bold,
        Text_Italic,
        Variant,
        Category,
        Explanation,
        SpellingVariant,
        Definition_Of,

        SeeAlso_Abbreviation,
        SeeAlso_WordEntryNumeral,
        SeeAlso_Heading,
        SeeAlso_DefinitionNumeral,
        _num
    };

    #region "wordType"
    /// <summary>
    /// Backed by a byte, so values must stay within 0 to 255; here the 47 tags put _num at 47.
    /// </summary>
    public enum enuALLETO_WordType : byte
    {
        adjective = 0,
        adverb,
        attributive,
        autonomous,
        comparative,

        conjunction,
        dative,
        dative_plural,
        dative_singular,
        defective,

        demonstrative,
        dependent,
        feminine,
        future,
        genitive,
        genitive_plural,
        genitive_singular,
        genitive_singular_feminine,
        genitive_singular_masculine,

        interjection,
        interrogative,
        intransitive,
        intransitive_verb,
        InvalidEntry,

        masculine,
        negative,
        nominative,
        nominative_plural,
        numeral,

        particle,
        past_particle,
        past_tense,
        plural,
        possessive,

        predicate,
        prefix,
        preposition,
        present,
        pronoun,

        proper_name,
        relative,
        singular,
        substantive,
        suffix,

        transitive_verb,
        verbal_noun,
        /// <summary>
        /// This Variant is distinct from enuDefinitionContentType.Variant: it is 46 here and 20
        /// there, so the two do not compare or convert as equal.
        /// </summary>
        Variant,
        _num
    };
    #endregion

    #region "html comment removal"
    /// <summary>
    /// With no explicit start value, LearnMore is 0 and _num is 4.
    /// </summary>
    public enum enuRemoveTextMarkers
    {
        LearnMore,
        DictionaryEntriesNear,
        StatisticsFor,
        OnTheWeb,
        _num
    };

    #endregion
} /* namespace RenneRa */
