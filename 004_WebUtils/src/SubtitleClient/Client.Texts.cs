/*
 * Holds the subtitle client's message texts as composite format strings looked up by number: Text
 * gives the status messages and ErrorText the error messages.
 */
namespace SubtitleClient
{
    public static partial class Client
    {
        /// <summary>
        /// The status messages; each fits the arguments its caller formats it with.
        /// </summary>
        private static string Text(int n)
        {
            // Numbers 14 and 20 to 22 have no case, so they fall to the default like 0, negatives
            // and anything above 25, and yield string.Empty.
            switch (n)
            {
                case 1: return "Looking for movies{0}";
                case 2: return "No movies found{0}";
                case 3: return "Logged in to the subtitle server (token {0})";
                // Cases 4, 15, 16 and 24 use only {1}, so string.Format needs at least two
                // arguments for them or it throws FormatException.
                case 4: return "A search failed: {1}";
                case 5: return "Searching failed: {0}";
                case 6: return "{0} subtitle(s) found in all";
                case 7: return "{0} subtitle(s) found";
                case 8: return "No subtitles were found";
                case 9: return "Found ";
                case 10: return " movie(s){0}";
                case 11: return "Computing the movie hashes{0}";
                // Only {3} is used here, so the caller must pass at least four format arguments.
                case 12: return "File: {3}";
                case 13: return "'{0}' is neither a file nor a folder";
                case 15: return "The movie could not be hashed: {1}";
                case 16: return "The movie could not be moved: {1}";
                case 17: return "Searching for {0} subtitle(s)";
                case 18: return "No movie to search subtitles for in ";
                case 19: return "Usage: <movie file or folder> <languages> [-f] [-x] [-r] [-e] [-n] [-sub] [-d:destination]{0}";
                case 23: return "Saved {0}";
                case 24: return "Error: {1}";
                case 25: return "Done{0}";
                default: return string.Empty;
            }
        }

        private static string ErrorText(int n)
        {
            switch (n)
            {
                case 2: return "{0}: {1}";
                default: return string.Empty;
            }
        }
    }
}
