/*
 * Builds the ordered list of CreditGroup entries for the credits: fixed title-and-names groups
 * first, then the backers text file cut into chunks of limited size. Every read of Content builds
 * a fresh list and loads the backers text asset itself. LoadBackersList separately reads the same
 * asset into a static field. CreditsBlock is a plain holder of a title and a names string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public static class Credits
    {
        /// <summary>
        /// Upper bound on the characters taken from the backers text for one group before the cut
        /// backs up to a line break.
        /// </summary>
        private const int charsPerGroup = 400;
        /// <summary>
        /// Gutter given to every backer group, wider than the 0 or 20 used by the fixed groups.
        /// </summary>
        private const int backerNameGutter = 50;
        private static string _backers = string.Empty;

        /// <summary>
        /// Resources.Load returns null for a missing asset, so if the backers file is absent the
        /// .text read throws.
        /// </summary>
        public static void LoadBackersList()
        {
            TextAsset backers = Resources.Load<TextAsset>("Credits/Backers");
            _backers = backers.text;
        }

        public static List<CreditGroup> Content
        {
            get
            {
                // I'd prefer to init them as an array, but in most cases we need to add more later. So lists.
                List<CreditGroup> creditGroups = new List<CreditGroup>();
                // Intro paragraph.
                creditGroups.Add(
                    new CreditGroup { Names = " " }
                );

                // In the fixed groups, Gutter is 20 except on the group directly before each empty
                // spacer, which has 0; keep that pattern when adding a department.
                creditGroups.Add(
                    new CreditGroup { Title = "Sunless Skies", Names = "Created by Priderel Games", Gutter=0 }
                );

                // Groups with empty Title and Names and zero Gutter carry no text and mark the
                // boundary between sections; the same spacer follows each department below.
                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter = 0 }
                );

                // People at the top

                creditGroups.Add(
                    new CreditGroup { Title = "Creative Direction", Names = "Peter Ashdown", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Narrative Direction", Names = "Colin Garvey", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Game Direction", Names = "Owen Hartley", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Project Lead", Names = "Dan Ferris", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Design Team", Names = "Dan Ferris, Colin Garvey, Rory Beckford, Owen Hartley, Niall Cartwright", Gutter = 0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter = 0 }
                );

                // Departments

                creditGroups.Add(
                    new CreditGroup { Title = "Art Team", Names = "Felix Marsh, Peter Ashdown", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Additional Art", Names = "Simon Pell", Gutter = 20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Animation & FX", Names = "Felix Marsh, Owen Hartley", Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Writing & Narrative Design Team", Names = "Colin Garvey, Clara Finch, Mark Tolley, Jude Ramsey", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Featured Writers", Names = " Neil Hadley, Ian Prowse, Helen Frost, Priya Nandi, Iris Tan, Robin Keane, Laura Mercer, Tom Baxley", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Editing & Content Production", Names = "Clara Finch", Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Programming Team", Names = "Gary Lund, Rory Beckford, Victor Hale", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Additional Programming", Names = "Owen Hartley, Ben Coyle", Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Production", Names = "Rose Whitmore", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Marketing & Communications Team", Names = "Grace Holloway, Nina Draper", Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Quality Analysis", Names = "Joan Pryce", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Additional QA", Names = "Niall Cartwright", Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Audio", Names = "Example Audio Co, Owen Hartley", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Music", Names = "Example Score Studio", Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Trailers Created by", Names = "Example Trailer Studio", Gutter=20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Playtesting", Names = "Our delectable alpha testers", Gutter = 20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Priderel Interns", Names = "Erik Lahtinen, Sara Quinn, Helen Frost, Anna Lindqvist, Beth Carys Morgan", Gutter = 20 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Plugins Used", Names = "Anima 2D, DoTween, GuassianBlur by Kevin Ortega, HyperText, Odin, Persistent Components, ReWired, Soft Mask, Super Fast Soft Shadows, UniRX, Vectrosity, Zenject,", Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Production Babies", Names = "Kit Holloway, Alfie B. Beckford, Leo Fenwick", Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                creditGroups.Add(
                    new CreditGroup { Title = "Original Concept", Names = "Morgan Blake", Gutter=20 }
                );


                creditGroups.Add(
                    new CreditGroup { Title = "Grateful thanks to", Names = "Dana Whitfield, Zoe Marlow, Example Merch Co, Reza Karimi, Asha Mehra, Example Inclusion Group, Example PR Agency, Example Legal LLP, Example Tabletop Studio, Stuart Penrose" , Gutter=0 }
                );

                // End the title list with this or we will chop off the last couple dev names with backers
                creditGroups.Add(
                    new CreditGroup { Title = string.Empty, Names = string.Empty, Gutter=0 }
                );

                // Backers, we need to loop this because of character restraints in the Text Meshes
                TextAsset backers = Resources.Load<TextAsset>("Credits/Backers");
                // Content loads the asset itself, so it does not depend on LoadBackersList having
                // run; a missing asset throws here as well.
                string list = backers.text;

                // start is the first index of the current chunk and end is the index the chunk
                // stops before; each pass of the loop adds one backer group.
                int start = 0;
                int end = 0;
                while(start < list.Length)
                {
                    // The tentative cut is 400 characters on. When that lies inside the text, end
                    // walks back to the nearest newline at or before it, so no name is split.
                    // Example: with start 0 and the last newline at or before index 400 sitting at
                    // 388, the chunk covers indices 0 to 387 and the next chunk starts at 389.
                    end = start + charsPerGroup;
                    // When the tentative cut falls at or past the end, this is the last chunk, and
                    // end becomes the final index.
                    if (end < list.Length)
                    {
                        while(list[end]!='\n')
                        {
                            end--;
                        }
                    } else
                    {
                        // if it's outside of range we've reached the end.
                        end = list.Length - 1;
                    }

                    string names = string.Empty;
                    // The loop stops before end. In a full chunk that excludes the newline at end.
                    // In the last chunk end is Length - 1, so the file's final character is left
                    // out, which drops a trailing newline when the file has one.
                    for (int i = start; i < end; i++)
                    {
                        // because of newlines in file, this is readable.
                        if(list[i]=='\n')
                        {
                            // Newlines inside the chunk become comma separators, so text with one
                            // backer per line such as "A\nB\nC" becomes "A, B, C".
                            names = names + ", ";
                        } else
                        {
                            names = names + list[i];
                        }
                    }

                    // Only the chunk that starts at index 0 carries the heading; every later chunk
                    // gets an empty Title.
                    creditGroups.Add(
                        new CreditGroup { Title = (start==0) ? "Special thanks to our Kickstarter backers\n\n" : string.Empty, Names = names, Gutter = backerNameGutter }
                    );

                    // Steps past the newline at end, so the next chunk begins on the following
                    // name.
                    start = end+1;
                }



                // An empty backers file skips the loop, leaving only the fixed groups.
                return creditGroups;
            }
        }
    }

    /// <summary>
    /// Plain holder pairing a title with a names string, both set by the constructor.
    /// </summary>
    public class CreditsBlock
    {
        public CreditsBlock(string title, string names)
        {
            Title = title;
            Names = names;
        }

        public string Title;
        public string Names;
    }
}
