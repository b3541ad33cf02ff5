/*
 * Converts between a saved note record (XAML text plus a list of hand histories with character
 * offsets) and a live FlowDocument in which each hand is shown as a HandView. Saving finds every
 * InlineUIContainer holding a HandView and records its hand history text and offset. It then takes
 * those containers out of the document so XamlWriter writes only the text, and afterwards puts
 * them back. Loading parses the XAML, parses each hand history again and inserts a HandView at the
 * recorded offset. The player given to the constructor is passed to every HandView that gets
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class NoteDocumentConverter : IConverter<NoteBoxData, FlowDocument>,
                                         IConverter<FlowDocument, NoteBoxData>
    {
        private readonly PlayerAliasKey playerInFocus;

        public NoteDocumentConverter(PlayerAliasKey playerInFocus)
        {
            this.playerInFocus = playerInFocus;
        }

        public FlowDocument Convert(NoteBoxData data)
        {
            FlowDocument doc;

            // A null record gives an empty document rather than an exception.
            if (data is null)
                return new FlowDocument();

            doc = (FlowDocument) XamlReader.Parse(data.DocumentsXaml);

            foreach (var notedHand in data.NotedHands)
            {
                ZenreVex.ParseAndProcess.Hand hand;
                // A hand whose history does not parse to a Hand is skipped, so the loaded document
                // may hold fewer hands than the record.
                if ((hand = ZenreVex.ParseAndProcess.Hand.FromHandHistory(new StringBuilder(notedHand.Hh), null, null, null, false, false)) != null)
                {
                    InsertHandAtOffset(doc, notedHand.OffsetIndex, hand);
                }
            }

            return doc;
        }

        public NoteBoxData Convert(FlowDocument doc)
        {
            List<Tuple<Paragraph, Inline>> paired;
            NoteBoxData data;

            paired = new List<Tuple<Paragraph, Inline>>();

            data = new NoteBoxData();

            foreach (var paragraph in doc.Blocks.OfType<Paragraph>())
                foreach (var inlineUiContainer in paragraph.Inlines.OfType<InlineUIContainer>())
                {
                    if (inlineUiContainer.Child is HandView)
                    {
                        // Offsets are counted in symbols from the start of the document, taken
                        // while every hand container is still in place.
                        data.NotedHands.Add(new NotedHand
                        {
                            Hh = (inlineUiContainer.Child as HandView).Hand.HH.ToString(),
                            OffsetIndex = doc.ContentStart.GetOffsetToPosition(inlineUiContainer.ContentStart),
                        });

                        paired.Add(new Tuple<Paragraph, Inline>(paragraph, inlineUiContainer));
                    }
                }

            var previous = new List<Inline>();
            foreach (var tuple in paired)
            {
                // The preceding sibling is captured before removal and serves as the anchor for
                // putting the container back.
                previous.Add(tuple.Item2.PreviousInline);
                tuple.Item1.Inlines.Remove(tuple.Item2);
            }

            data.DocumentsXaml = XamlWriter.Save(doc);

            // Restoring in reverse keeps adjacent hands in order. If A and B are neighbours, both
            // record the same inline before A as their anchor. Inserting B after that anchor and
            // then A after it yields A, B.
            for (int i = paired.Count - 1; i >= 0; i--)
            {
                if (previous[i] != null)
                    paired[i].Item1.Inlines.InsertAfter(previous[i], paired[i].Item2);
                else if (paired[i].Item1.Inlines.FirstInline != null)
                    paired[i].Item1.Inlines.InsertBefore(paired[i].Item1.Inlines.FirstInline, paired[i].Item2);
                else
                    paired[i].Item1.Inlines.Add(paired[i].Item2);
            }

            return data;
        }

        private void InsertHandAtOffset(FlowDocument document, int offset, ZenreVex.ParseAndProcess.Hand hand)
        {
            // An offset beyond the document's end yields a null pointer, and that hand is appended
            // to the first paragraph.
            var pointer = document.ContentStart.GetPositionAtOffset(offset);
            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline)
            {

                pointer.Paragraph.Inlines.InsertAfter(
                    (pointer.Parent as Inline),
                    new InlineUIContainer(new HandView(hand, hand.FindPlayer(playerInFocus)?.Nickname)));
                return;
            }

            if (pointer == null || pointer.Paragraph == null)
            {
                var container = new InlineUIContainer(new HandView(hand, hand.FindPlayer(playerInFocus)?.Nickname));
                GetRootParagraph(document).Inlines.Add(container);
                return;
            }

            if (pointer.Parent is Inline)
                return;

            // The pointer sits directly in the paragraph here, so the hand is appended at that
            // paragraph's end.
            pointer.Paragraph.Inlines.Add(new HandView(hand, hand.FindPlayer(playerInFocus)?.Nickname));
        }

        private Paragraph GetRootParagraph(FlowDocument document)
        {
            Paragraph paragraph;

            // If the document has no paragraph, one is added, so a paragraph is always returned.
            while ((paragraph = document.Blocks.OfType<Paragraph>().FirstOrDefault()) == null)
            {
                paragraph = new Paragraph();
                document.Blocks.Add(paragraph);
            }

            return paragraph;
        }
    }
}
