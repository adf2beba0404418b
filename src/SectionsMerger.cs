/*
 * Appends one rich-text document to the end of another, then rebuilds each appended section's
 * even, first-page and primary headers and footers from its source section. Append records the
 * target's last section index before inserting, copies the odd/even pages flag, and walks the
 * source sections in order, pairing each with a target section by offset. AppendHeader and
 * AppendFooter mirror each other: each replaces the target's content with a copy of the source's,
 * or clears it when the source has none, and closes every header or footer it opens.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;

namespace EvvoTia;

public class SectionsMerger
{
    /// <summary>
    ///     Appends source.Sections to the target.Sections, preserving section formatting.
    /// </summary>
    /// <param name="source">Document to append.</param>
    /// <param name="target">Target document.</param>
    public static void Append(Document source, Document target)
    {
        // Remember the last section index before appending (so we can know which
        // appended section corresponds to each source section)
        var lastSectionPos = target.Sections.Count - 1;

        var sourceSectionsCount = source.Sections.Count;

        // Append source content to the target document end
        target.AppendDocumentContent(source.Range, InsertOptions.KeepSourceFormatting);

        // When you append content between documents, sometimes document-level
        // settings aren’t copied automatically. KeepSourceFormatting ensures
        // local formatting stays intact, but ...
        // Copy document-level "different odd and even pages" flag so which pages
        // the section header/footers will apply to
        target.DifferentOddAndEvenPages = source.DifferentOddAndEvenPages;

        // Copy per-section header/footers (Even, First, Primary) for each "new" section
        for (var i = 0; i < sourceSectionsCount; i++)
        {
            var srcSection = source.Sections[i];
            // Source section 0 pairs with the target's former last section: a 3-section target
            // gives lastSectionPos 2, so a 2-section source maps to target indexes 2 and 3.
            var newSection = target.Sections[lastSectionPos + i];

            // The six calls are independent, so their order does not matter; each one fully
            // replaces or clears one header or footer kind.
            AppendHeader(srcSection, newSection, HeaderFooterType.Even);
            AppendFooter(srcSection, newSection, HeaderFooterType.Even);

            AppendHeader(srcSection, newSection, HeaderFooterType.First);
            AppendFooter(srcSection, newSection, HeaderFooterType.First);

            AppendHeader(srcSection, newSection, HeaderFooterType.Primary);
            AppendFooter(srcSection, newSection, HeaderFooterType.Primary);
        }
    }

    private static void AppendHeader(Section sourceSection, Section targetSection, HeaderFooterType headerFooterType)
    {
        // With no source header of this kind, the target's matching header is emptied rather than
        // kept, so the appended section does not show the target's old header.
        if (!sourceSection.HasHeader(headerFooterType))
        {
            // If there is a header in the destination section, clear it
            if (targetSection.HasHeader(headerFooterType))
            {
                var target = targetSection.BeginUpdateHeader(headerFooterType);
                target.Delete(target.Range);
                targetSection.EndUpdateHeader(target);
            }

            return;
        }

        // Get source and target headers
        var source = sourceSection.BeginUpdateHeader(headerFooterType);
        // Both sub-documents stay open for update until the end; each Begin is paired with an End
        // on the same section.
        var appendTarget = targetSection.BeginUpdateHeader(headerFooterType);

        // Clear target header
        appendTarget.Delete(appendTarget.Range);

        // Copy source section header content to the destination section 
        appendTarget.InsertDocumentContent(appendTarget.Range.Start, source.Range,
            InsertOptions.KeepSourceFormatting);

        // Clear last paragraph from the destination section header
        var paragraphRange =
            appendTarget.CreateRange(appendTarget.Range.End.ToInt() - 1, 1);
        // Deletes the one character just before the range end, the final paragraph mark, so the
        // copy does not add a trailing empty paragraph; with End at 10 the deleted range is
        // position 9, length 1.
        appendTarget.Delete(paragraphRange);

        // The source stays open until the insert has finished reading its Range.
        sourceSection.EndUpdateHeader(source);
        targetSection.EndUpdateHeader(appendTarget);
    }

    private static void AppendFooter(Section sourceSection, Section targetSection, HeaderFooterType headerFooterType)
    {
        // Follows AppendHeader step for step, using the footer calls; a change to one method
        // should be matched in the other.
        if (!sourceSection.HasFooter(headerFooterType))
        {
            // If there is a footer in the destination section, clear it
            if (targetSection.HasFooter(headerFooterType))
            {
                var target = targetSection.BeginUpdateFooter(headerFooterType);
                target.Delete(target.Range);
                targetSection.EndUpdateFooter(target);
            }

            return;
        }

        var source = sourceSection.BeginUpdateFooter(headerFooterType);
        var appendTarget = targetSection.BeginUpdateFooter(headerFooterType);

        appendTarget.Delete(appendTarget.Range);

        // Copy source section footer content to the destination section 
        appendTarget.InsertDocumentContent(appendTarget.Range.Start, source.Range,
            InsertOptions.KeepSourceFormatting);

        // Clear last paragraph from the destination section footer
        var paragraphRange =
            appendTarget.CreateRange(appendTarget.Range.End.ToInt() - 1, 1);
        // Same trailing paragraph-mark removal as in AppendHeader, applied to the footer.
        appendTarget.Delete(paragraphRange);

        sourceSection.EndUpdateFooter(source);
        targetSection.EndUpdateFooter(appendTarget);
    }
}
