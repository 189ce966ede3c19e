/*
 * Builds the pages and command tokens for one dialogue message when the view enters preparation.
 * The text has its {…} commands stripped and is cut into fixed-length pages. A second pass finds
 * each command, maps it to a page and a page-relative position, and parses its type and values.
 * Both results are handed to the view, which then shows the first page, or goes to choices or
 * finishing when there is no page. GetMessageChunks must run before GetCommandTokens, because it
 * sets the page size and the page queue that token placement reads.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class DialogueStatePreparation : State<DialogueView> {
    /// <summary>
    /// Matches one angle-bracket tag, from &lt; to the first &gt;; these are removed before token
    /// positions are measured.
    /// </summary>
    private const string RICH_TAGS_REGEX_PATTERN = @"\<([^>]*)\>";
    /// <summary>
    /// Matches one command token, from { to the first }, such as {t=0.5}; matches are dropped from
    /// shown text and parsed into CommandTokens.
    /// </summary>
    private const string REGEX_PATTERN = @"\{([^}]*)\}";
    /// <summary>
    /// Response sent to the finish state when fewer than two options exist; the view and the
    /// next-chunk state reuse it.
    /// </summary>
    public const string DEFAULT_CHOICE = "Default";

    private const string TOKEN_BRACKET_OPEN = "{";
    private const string TOKEN_BRACKET_CLOSE = "}";
    /// <summary>
    /// Command names are compared against the lower-cased text before the first '='.
    /// </summary>
    private const string TOKEN_TIME = "t";
    private const string PORTRAIT_ANIM = "po";
    private const string CINEMATIC = "c";
    private const string CINEMATIC_ELEMENT = "ce";

    /// <summary>
    /// Characters per page: a 1000-character clean text yields pages of 649 and 351 characters.
    /// </summary>
    private const int DEFAULT_CHUNK_SIZE = 649;
    /// <summary>
    /// Set by GetMessageChunks and read by GetCommandTokens to make token positions page-relative,
    /// so the pages must be built first.
    /// </summary>
    private int m_currentChunkSize;

    public override void Enter(DialogueView owner, bool revertingTransition) {
        // Tokens are computed before any page is dequeued, because GetChunkIndex walks the full
        // queue to place each token.
        Queue<MessageChunk> messageChunks = GetMessageChunks(owner);
        List<CommandToken> commandTokens = GetCommandTokens(owner, messageChunks);

        owner.SetCommandTokens(commandTokens);
        owner.SetMessageChunks(messageChunks);

        // With no page, for example when the text is empty once tokens are stripped, the view
        // skips straight to choices or finishing.
        if (messageChunks.Count > 0) {
            MessageChunk currentChunk = owner.MessageChunks.Dequeue();
            owner.SetCurrentContent(currentChunk);
            owner.SetState(DialogueView.SHOWING_MESSAGE);
        }
        else {
            // One option or none counts as no choice and finishes with DEFAULT_CHOICE.
            bool showChoices = owner.Options.Count >= 2;
            if (showChoices) {
                owner.SetState(DialogueView.SELECTING_CHOICE);
            }
            else {
                owner.WaitingFinish.SetSelectionResponse(DEFAULT_CHOICE);
                owner.SetState(DialogueView.WAITING_FINISH);
            }
        }
    }

    public override void Exit(DialogueView owner) {
    }

    public override void Update(DialogueView owner) {
    }

    private string GetMessageContent(DialogueView owner) {
        // Pages and token positions are both taken from this same text, raw or encoded depending
        // on ShowMessageDecoded.
        return owner.ShowMessageDecoded ? owner.MessageData.Content : owner.MessageData.InterpretedMessage.EncodedMessage;
    }

    private Queue<MessageChunk> GetMessageChunks(DialogueView owner) {
        Queue<MessageChunk> chunks = new Queue<MessageChunk>();

        string messageContent = GetMessageContent(owner);
        // Tokens are removed first so they take up no room on a page; angle-bracket tags stay in
        // the page content.
        string cleanString = Regex.Replace(messageContent, REGEX_PATTERN, string.Empty);

        m_currentChunkSize = DEFAULT_CHUNK_SIZE;
        List<string> messageChunksString = SplitBy(cleanString, m_currentChunkSize);
        // Pages are numbered from 0 in enqueue order, which is the same order GetChunkIndex counts
        // in.
        int count = 0;
        foreach (string content in messageChunksString) {
            chunks.Enqueue(new MessageChunk(count, content));
            ++count;
        }

        return chunks;
    }

    private List<CommandToken> GetCommandTokens(DialogueView owner, Queue<MessageChunk> chunks) {
        List<CommandToken> tokens = new List<CommandToken>();

        string messageContent = GetMessageContent(owner);

        // Removes angle-bracket tags one at a time until none match, so the token positions below
        // count no tag characters.
        while (Regex.Matches(messageContent, RICH_TAGS_REGEX_PATTERN).Count > 0) {
            Regex textPatternRegex = new Regex(RICH_TAGS_REGEX_PATTERN);
            messageContent = textPatternRegex.Replace(messageContent, string.Empty, 1);
        }

        // Each pass handles only the first remaining token and then deletes it, so each match
        // index is measured in text with the earlier tokens already gone.
        while (Regex.Matches(messageContent, REGEX_PATTERN).Count > 0) {
            MatchCollection matches = Regex.Matches(messageContent, REGEX_PATTERN);
            Match firstMatch = matches[0];

            // Identifica en que "Chunk" esta el token.
            int chunkIndex = GetChunkIndex(chunks, firstMatch.Index);

            // The typewriter counts from the start of the page, so the index is made page-relative.
            CommandToken token = GetToken(firstMatch.Index - chunkIndex * m_currentChunkSize, chunkIndex, firstMatch.Value);
            tokens.Add(token);

            Regex pattern = new Regex(REGEX_PATTERN);
            messageContent = pattern.Replace(messageContent, string.Empty, 1);
        }

        return tokens;
    }

    /// <summary>
    /// Returns the index of the Chunk that include this token index.
    /// </summary>
    private int GetChunkIndex(Queue<MessageChunk> chunks, int tokenIndex) {
        int chunkStart = 0;

        int chunkIndex = 0;
        foreach (MessageChunk currentChunk in chunks) {
            int chunkEnd = chunkStart + currentChunk.Content.Length; // El ultimo caracter me indica hasta donde llega la frase del chunk
            // Ranges are half-open: with pages of 649 and 351, index 649 falls in page 1, not page
            // 0.
            if (tokenIndex >= chunkStart && tokenIndex < chunkEnd) {
                // Ahora si sabemos que este es el chunk donde se esta el index del token.
                return chunkIndex;
            }

            chunkStart += currentChunk.Content.Length;
            ++chunkIndex;
        }

        // Returned when the index lies past the end of every page.
        return -1;
    }

    private CommandToken GetToken(int index, int chunkIndex, string matchValue) {
        // Strips braces, then splits on '=': {ce=door=open} becomes ce, door, open; the first part
        // picks the type and the rest become values.
        string cleanString = matchValue.Replace(TOKEN_BRACKET_OPEN, string.Empty).Replace(TOKEN_BRACKET_CLOSE, string.Empty);
        string[] commandArray = cleanString.Split('=');

        if (commandArray.Length < 1) {
            System.Console.WriteLine("Unable to find command tokens for " + matchValue);
            return new CommandToken();
        }

        EDialogueTokenType tokenType = EDialogueTokenType.Unknow;

        // Command names are case-insensitive; unrecognised names yield a default CommandToken.
        switch (commandArray[0].ToLower()) {
            case TOKEN_TIME:
                tokenType = EDialogueTokenType.PauseTime;
                // Parsed with a point as the decimal separator, whatever the machine's culture.
                double pauseTime = double.Parse(commandArray[1], System.Globalization.CultureInfo.InvariantCulture);
                return new CommandToken(index, chunkIndex, tokenType, new List<object>() { pauseTime });

            case PORTRAIT_ANIM:
                tokenType = EDialogueTokenType.PortraitAnim;
                return new CommandToken(index, chunkIndex,  tokenType, new List<object>() { commandArray[1] });

            case CINEMATIC:
                tokenType = EDialogueTokenType.Cinematic;
                return new CommandToken(index, chunkIndex, tokenType, new List<object>() { commandArray[1] });

            case CINEMATIC_ELEMENT:
                tokenType = EDialogueTokenType.CinematicElement;
                return new CommandToken(index, chunkIndex, tokenType, new List<object>() { commandArray[1], commandArray[2] });

            default:
                return new CommandToken();
        }
    }

    private List<string> SplitBy(string str, int chunkLength) {
        // Empty input yields no pages, which sends Enter to choices or finishing.
        if (str.Length < 1 || string.IsNullOrEmpty(str)) {
            return new List<string>();
        }

        if (chunkLength >= str.Length) {
            new List<string>().Add(str);
        }

        chunkLength = Mathf.Max(1, chunkLength);

        List<string> chunkList = new List<string>();
        for (int i = 0; i < str.Length; i += chunkLength) {
            int charsLeft = str.Length - i;
            int chunkSize = i + chunkLength - i;

            // Si hay menos caracteres que el tamaño del chunk, entonces toma esa medida.
            if (charsLeft < chunkSize) {
                // The last page takes whatever remains, such as 351 of 1000 characters.
                chunkSize = str.Length - i;
            }

            // Obtenemos un chunk del mensaje.
            string chunk = str.Substring(i, chunkSize);
            chunkList.Add(chunk);
        }

        return chunkList;
    }
}
