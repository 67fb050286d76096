/*
 * Turns the CSV text of one dialog into DialogData. After blank and comment lines are dropped and
 * the header is skipped, each row is handled by its type. DIALOG sets the metadata, NODE closes
 * the previous node and starts a new one, LINE and ANIM build replica lines, and OPTION, BRANCH
 * and CMD collect entries for the current node. FinalizeCurrentNode then builds a node of the
 * declared type from the collected lists, and FlushCurrentLine folds a pending line into them.
 * Non-empty csv ids must be unique across the whole dialog.
 */
using System;
using System.Collections.Generic;
using Dorrovo.Dialog.Model;

namespace Dorrovo.Dialog.Csv
{
    public static class DialogCsvParser
    {
        /// <summary>
        /// dialogId is the default id and appears in error messages, and a DIALOG row replaces it.
        /// InvalidOperationException is thrown for a duplicate csv id or an unknown node or
        /// animation type.
        /// </summary>
        public static DialogData Parse(string csvText, string dialogId)
        {
            // Splitting on both '\r' and '\n' with RemoveEmptyEntries handles both line-ending
            // styles and drops blank lines.
            var lines = csvText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            // Dialog metadata
            string id = dialogId;
            string title = null;
            bool singleUse = false;
            string groupId = null;

            // Node building state
            var nodes = new Dictionary<string, DialogNodeBase>();
            var seenCsvIds = new HashSet<string>();
            string currentNodeId = null;
            string currentNodeType = null;
            string currentNextNodeId = null;

            // Replica state
            var currentLines = new List<ReplicaLine>();
            var currentAnimations = new List<CharacterAnimation>();
            string currentLineId = null;
            string currentLineCharId = null;
            string currentLineText = null;

            // Choice state
            var currentOptions = new List<ChoiceOption>();

            // Condition state
            var currentBranches = new List<ConditionBranch>();

            // Command state
            var currentCommands = new List<string>();

            bool headerConsumed = false;

            foreach (string rawLine in lines)
            {
                string trimmed = rawLine.Trim();
                // Comment lines never count as the header.
                if (string.IsNullOrEmpty(trimmed) || trimmed.StartsWith("//") || trimmed.StartsWith("#"))
                    continue;

                // Skip the CSV header row
                if (!headerConsumed)
                {
                    headerConsumed = true;
                    continue;
                }

                var row = CsvRow.Parse(trimmed);
                // Row types match case-insensitively.
                string type = row.RowType.ToUpperInvariant();

                // Row types not listed match no case and are ignored.
                switch (type)
                {
                    case "DIALOG":
                        // A later DIALOG row overwrites the values of an earlier one.
                        id = row.Get(0);
                        title = row.Get(1);
                        // singleUse is true only for "true" in any case. Anything else, including
                        // an empty field, gives false.
                        singleUse = string.Equals(row.Get(2), "true", StringComparison.OrdinalIgnoreCase);
                        groupId = NullIfEmpty(row.Get(3));
                        break;

                    case "NODE":
                        // Finalize previous node
                        FinalizeCurrentNode(nodes, currentNodeId, currentNodeType, currentNextNodeId,
                            currentLines, currentAnimations, ref currentLineId, ref currentLineCharId,
                            ref currentLineText, currentOptions, currentBranches, currentCommands);
                        // The previous node has just been finalized from the old lists, so fresh
                        // lists here keep the new node's rows apart.
                        currentNodeId = row.Get(0);
                        // The type is upper-cased to match FinalizeCurrentNode. It is only checked
                        // there, so an unknown type throws at the next NODE row or at the end of
                        // the text.
                        currentNodeType = row.Get(1).ToUpperInvariant();
                        currentNextNodeId = NullIfEmpty(row.Get(2));
                        currentLines = new List<ReplicaLine>();
                        currentAnimations = new List<CharacterAnimation>();
                        currentLineId = null;
                        currentLineCharId = null;
                        currentLineText = null;
                        currentOptions = new List<ChoiceOption>();
                        currentBranches = new List<ConditionBranch>();
                        currentCommands = new List<string>();
                        break;

                    case "LINE":
                        // Flush previous line
                        FlushCurrentLine(currentLines, currentAnimations, ref currentLineId,
                            ref currentLineCharId, ref currentLineText);
                        string lineCsvId = row.Get(0);
                        RegisterCsvId(seenCsvIds, lineCsvId, dialogId);
                        // Any line already pending was flushed above, so each LINE row starts its
                        // own line.
                        currentLineId = lineCsvId;
                        currentLineCharId = row.Get(1);
                        currentLineText = row.Get(2);
                        // Because the pending line's animations are replaced here, ANIM rows that
                        // come before the first LINE of a node never reach any line.
                        currentAnimations = new List<CharacterAnimation>();
                        break;

                    // ANIM columns are csvId, characterId, animation type and execution mode. The
                    // animation attaches to the most recent LINE.
                    case "ANIM":
                        string animCsvId = row.Get(0);
                        RegisterCsvId(seenCsvIds, animCsvId, dialogId);
                        string animCharId = row.Get(1);
                        var animType = ParseAnimationType(row.Get(2));
                        var animMode = ParseExecutionMode(row.Get(3));
                        // The constructor takes the type before the character id, which is the
                        // reverse of the column order.
                        currentAnimations.Add(new CharacterAnimation(animType, animCharId, animMode));
                        break;

                    // OPTION columns are csvId, text, condition and target node. An empty
                    // condition becomes null.
                    case "OPTION":
                        string optCsvId = row.Get(0);
                        RegisterCsvId(seenCsvIds, optCsvId, dialogId);
                        string optText = row.Get(1);
                        string optCondition = NullIfEmpty(row.Get(2));
                        string optTargetNodeId = row.Get(3);
                        currentOptions.Add(new ChoiceOption(optCsvId, optText, optCondition, optTargetNodeId));
                        break;

                    // BRANCH columns are csvId, condition and target node. A blank condition
                    // becomes null.
                    case "BRANCH":
                        string branchCsvId = row.Get(0);
                        RegisterCsvId(seenCsvIds, branchCsvId, dialogId);
                        string branchCondition = NullIfEmpty(row.Get(1));
                        string branchTargetNodeId = row.Get(2);
                        currentBranches.Add(new ConditionBranch(branchCsvId, branchCondition, branchTargetNodeId));
                        break;

                    // The command text is kept as written. Its csvId is only checked for
                    // uniqueness and is not stored.
                    case "CMD":
                        string cmdCsvId = row.Get(0);
                        RegisterCsvId(seenCsvIds, cmdCsvId, dialogId);
                        string cmdCommand = row.Get(1);
                        currentCommands.Add(cmdCommand);
                        break;
                }
            }

            // Finalize last node
            FinalizeCurrentNode(nodes, currentNodeId, currentNodeType, currentNextNodeId,
                currentLines, currentAnimations, ref currentLineId, ref currentLineCharId,
                ref currentLineText, currentOptions, currentBranches, currentCommands);

            // A repeated NODE id silently replaces the earlier node, unlike csv ids, which throw.
            return new DialogData(id, title, singleUse, groupId, nodes);
        }

        /// <summary>
        /// Does nothing until a NODE row has set nodeId, so rows before the first NODE are dropped.
        /// The line fields are ref so that flushing clears the caller's pending line.
        /// </summary>
        private static void FinalizeCurrentNode(
            Dictionary<string, DialogNodeBase> nodes,
            string nodeId,
            string nodeType,
            string nextNodeId,
            List<ReplicaLine> lines,
            List<CharacterAnimation> animations,
            ref string lineId,
            ref string lineCharId,
            ref string lineText,
            List<ChoiceOption> options,
            List<ConditionBranch> branches,
            List<string> commands)
        {
            if (string.IsNullOrEmpty(nodeId))
                return;

            // Flush any pending line into the node
            FlushCurrentLine(lines, animations, ref lineId, ref lineCharId, ref lineText);

            // Only the list that matches the type is used. For example, OPTION rows under a
            // REPLICA node are discarded, and the next-node id is ignored for CHOICE, CONDITION
            // and END.
            DialogNodeBase node = nodeType switch
            {
                "REPLICA" => new ReplicaNode(nodeId, lines.ToArray(), nextNodeId),
                "CHOICE" => new ChoiceNode(nodeId, options.ToArray()),
                "CONDITION" => new ConditionNode(nodeId, branches.ToArray()),
                "COMMAND" => new CommandNode(nodeId, commands.ToArray(), nextNodeId),
                "END" => new EndNode(nodeId),
                _ => throw new InvalidOperationException(
                    $"Unknown node type '{nodeType}' for node '{nodeId}'")
            };

            nodes[nodeId] = node;
        }

        private static void FlushCurrentLine(
            List<ReplicaLine> lines,
            List<CharacterAnimation> animations,
            ref string lineId,
            ref string lineCharId,
            ref string lineText)
        {
            // A null lineId means no line is pending. A LINE row with an empty id gives "", which
            // is still flushed.
            if (lineId == null)
                return;

            // The animations are copied into the line and then cleared in the caller's list, so
            // they cannot carry over to another line.
            lines.Add(new ReplicaLine(lineId, lineCharId, lineText, animations.ToArray()));
            lineId = null;
            lineCharId = null;
            lineText = null;
            animations.Clear();
        }

        /// <summary>
        /// Empty ids are skipped, so any number of rows may leave the id blank. The HashSet
        /// compares ordinally, so "l1" and "L1" are both accepted.
        /// </summary>
        private static void RegisterCsvId(HashSet<string> seen, string csvId, string dialogId)
        {
            if (string.IsNullOrEmpty(csvId))
                return;

            if (!seen.Add(csvId))
                throw new InvalidOperationException(
                    $"Duplicate csvId '{csvId}' found in dialog '{dialogId}'.");
        }

        private static CharacterAnimationType ParseAnimationType(string value)
        {
            // The match ignores case. An empty or unlisted value throws.
            return value.ToUpperInvariant() switch
            {
                "ENTER" => CharacterAnimationType.Enter,
                "EXIT" => CharacterAnimationType.Exit,
                "MOVE" => CharacterAnimationType.Move,
                "SHAKE" => CharacterAnimationType.Shake,
                "DIMMED" => CharacterAnimationType.Dimmed,
                _ => throw new InvalidOperationException($"Unknown animation type '{value}'.")
            };
        }

        private static DialogExecutionMode ParseExecutionMode(string value)
        {
            // Any value other than PARALLEL, including an empty one, gives Await.
            return value.ToUpperInvariant() == "PARALLEL"
                ? DialogExecutionMode.Parallel
                : DialogExecutionMode.Await;
        }

        private static string NullIfEmpty(string value)
        {
            // Whitespace-only values count as empty. Other values are returned unchanged.
            return string.IsNullOrWhiteSpace(value) ? null : value;
        }
    }
}
