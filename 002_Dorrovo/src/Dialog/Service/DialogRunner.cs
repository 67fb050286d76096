/*
 * Executes one DialogData as a loop over node ids. It starts at StartNodeId, fetches each node,
 * handles it by subclass and moves to the id that node points to. The walk stops at an EndNode, an
 * empty or unknown id, a choice with no visible options, or cancellation. Presentation goes
 * through the IDialogView passed to RunAsync. Conditions are parsed by CompositeConditionParser
 * against the given IWorldContext, and any other command goes to CompositeCommandHandler. The
 * runner's own failures are logged and end the walk by returning normally.
 */
using System;
using Cysharp.Threading.Tasks;
using Dorrovo.Dialog.Commands;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Dialog.Model;
using Dorrovo.LoggerModule;

namespace Dorrovo.Dialog.Service
{
    /// <summary>
    /// Pure C# async runner. Walks the dialog graph node by node.
    /// No UI knowledge — delegates all presentation to <see cref="IDialogView"/>.
    /// </summary>
    public sealed class DialogRunner
    {
        /// <summary>
        /// Matched as a prefix, ignoring case; the rest of the command is the background address,
        /// so "Background:Forest" passes "Forest" to the view.
        /// </summary>
        private const string BACKGROUND_COMMAND_PREFIX = "Background:";
        /// <summary>
        /// Compared with the whole command, ignoring case, so "click" also waits for input.
        /// </summary>
        private const string CLICK_COMMAND = "Click";

        private readonly CompositeConditionParser _conditionParser;
        private readonly CompositeCommandHandler _commandHandler;
        private readonly ICategoryLog _log;

        public DialogRunner(
            CompositeConditionParser conditionParser,
            CompositeCommandHandler commandHandler,
            ILogProvider logProvider)
        {
            _conditionParser = conditionParser;
            _commandHandler = commandHandler;
            _log = logProvider.GetLogger("D:\\Projects\\Dorrovo\\src\\Dorrovo\\Assets\\Scripts\\Dialog\\Service\\DialogRunner.cs");
        }

        public async UniTask RunAsync(
            DialogData dialog,
            IWorldContext context,
            IDialogView view,
            System.Threading.CancellationToken ct)
        {
            var currentNodeId = dialog.StartNodeId;

            // Cancellation is checked here once per node and again before each line or command, so
            // a long node stops between items, not only between nodes.
            while (!ct.IsCancellationRequested)
            {
                // Reached when a node's next id was never set, or when EvaluateBranch found no
                // branch and returned null.
                if (string.IsNullOrEmpty(currentNodeId))
                {
                    _log.LogError($"Null nextNodeId in dialog '{dialog.DialogId}'. Stopping.");
                    break;
                }

                if (!dialog.TryGetNode(currentNodeId, out var node))
                {
                    _log.LogError($"Node '{currentNodeId}' not found in dialog '{dialog.DialogId}'.");
                    break;
                }

                switch (node)
                {
                    // The only exit that ends the loop without logging an error.
                    case EndNode:
                        return;

                    case ReplicaNode replica:
                        foreach (var line in replica.Lines)
                        {
                            if (ct.IsCancellationRequested) return;
                            await view.ShowLineAsync(line, ct);
                        }
                        currentNodeId = replica.NextNodeId;
                        break;

                    case ChoiceNode choice:
                        var visibleOptions = FilterVisibleOptions(
                            choice.Options, context, dialog.DialogId, node.NodeId);

                        // Every option was hidden by a false condition or a syntax error; with
                        // nothing to show, the dialog ends here instead of waiting.
                        if (visibleOptions.Length == 0)
                        {
                            _log.LogError(
                                $"No visible options in ChoiceNode '{node.NodeId}' of '{dialog.DialogId}'.");
                            return;
                        }

                        // The index points into visibleOptions, not choice.Options. For example,
                        // if the options are A (hidden), B and C, index 0 means B.
                        var chosenIndex = await view.ShowChoicesAsync(visibleOptions, ct);
                        currentNodeId = visibleOptions[chosenIndex].NextNodeId;
                        break;

                    case ConditionNode condition:
                        currentNodeId = EvaluateBranch(
                            condition.Branches, context, dialog.DialogId, node.NodeId);
                        break;

                    case CommandNode commandNode:
                        foreach (var id in commandNode.Commands)
                        {
                            if (ct.IsCancellationRequested) return;

                            if (id.StartsWith(BACKGROUND_COMMAND_PREFIX, StringComparison.OrdinalIgnoreCase))
                            {
                                var address = id[BACKGROUND_COMMAND_PREFIX.Length..];
                                await view.SetBackgroundAsync(address, ct);
                            }
                            else if (string.Equals(id, CLICK_COMMAND, StringComparison.OrdinalIgnoreCase))
                            {
                                await view.WaitForClickAsync(ct);
                            }
                            else
                            {
                                // Every other id, known or not, goes to the composite handler
                                // together with the world context; ct is not passed to it.
                                await _commandHandler.ExecuteAsync(id, context);
                            }
                        }

                        currentNodeId = commandNode.NextNodeId;
                        break;
                }
            }
        }

        private ChoiceOption[] FilterVisibleOptions(
            ChoiceOption[] options,
            IWorldContext context,
            string dialogId,
            string nodeId)
        {
            var visible = new System.Collections.Generic.List<ChoiceOption>(options.Length);

            foreach (var option in options)
            {
                // A null condition means always visible, and the parser is not called.
                if (option.Condition == null)
                {
                    visible.Add(option);
                    continue;
                }

                var result = _conditionParser.TryParse(option.Condition, context);

                // A syntax error is logged and hides the option; otherwise the parsed boolean
                // decides.
                if (result.Status == ConditionParseResult.ParseStatus.SyntaxError)
                    _log.LogError(
                        $"Condition error in option '{option.CsvId}' of '{dialogId}/{nodeId}': {result.ErrorMessage}");
                else if (result.Value)
                    visible.Add(option);
            }

            return visible.ToArray();
        }

        /// <summary>
        /// Branches are tried in order and the first passing one wins. A null-condition branch
        /// returns immediately, so it works as a default only when it comes last.
        /// </summary>
        private string EvaluateBranch(
            ConditionBranch[] branches,
            IWorldContext context,
            string dialogId,
            string nodeId)
        {
            foreach (var branch in branches)
            {
                if (branch.Condition == null)
                    return branch.NextNodeId;

                var result = _conditionParser.TryParse(branch.Condition, context);

                // A branch with a syntax error is logged and skipped, so later branches can still
                // match.
                if (result.Status == ConditionParseResult.ParseStatus.SyntaxError)
                    _log.LogError(
                        $"Condition error in branch '{branch.CsvId}' of '{dialogId}/{nodeId}': {result.ErrorMessage}");
                else if (result.Value)
                    return branch.NextNodeId;
            }

            _log.LogError($"No branch matched in ConditionNode '{nodeId}' of '{dialogId}'.");
            // A null result makes the next pass of RunAsync log an empty id and stop.
            return null;
        }
    }
}
