using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FullSerializer;
using UnityEngine;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace Dialog
{
	/// <summary>
	/// Holds a set of conversation branches and the current position within them. Branches come
	/// from YAML, and only clearedIds and lineIndex are marked for serialisation.
	/// </summary>
	[Serializable]
	[fsObject(Processor = typeof(SerializableProcessor))]
	public class DialogTree : ISerializable
	{

		public TextAsset DialogAsset {
			set {
				// Setting the asset replaces all branches. Duplicate branch Ids make
				// Dictionary.Add throw, and YAML keys are read in camelCase.
				var input = new StringReader (value.text);

				var deserializer = new Deserializer (namingConvention: new CamelCaseNamingConvention());
				var dialog = deserializer.Deserialize<DialogBranch[]>(input);

				this.branches = new Dictionary<string, DialogBranch> ();
				foreach(var branch in dialog)
				{
					this.branches.Add(branch.Id, branch);
				}
			}
		}

		[SerializeField]
		private List<String> clearedIds;

		[NonSerialized]
		private Dictionary<String, DialogBranch> branches;
        [NonSerialized]
        private String branchIndex = null;

        [SerializeField]
        private int lineIndex = 0;

		public DialogTree()
		{
			this.clearedIds = new List<String> ();
		}

#region ISerializable implementation

		public void OnSerializing ()
		{

		}

		public void OnDeserialized ()
		{

		}

#endregion

		/// <summary>
		/// Throws if no DialogAsset has been assigned yet, because branches is only created by that
		/// setter.
		/// </summary>
		public Boolean HasBranch(string branch)
		{			
			return this.branches.ContainsKey (branch);

		}

		public void ResetDialogBranch()
		{
            this.branchIndex = null;
		}

		/// <summary>
		/// If the option both selects a branch and has the "close" action, the close wins and
		/// clears the branch.
		/// </summary>
		public void ProcessOption(DialogOption chosen)
		{
			// set new lines, if any
			if (!String.IsNullOrEmpty (chosen.Id)) {
                setDialogBranchIndex(chosen.Id);
			} 

			// clear branch, if any
			if (chosen.Action == "close") {
                this.branchIndex = null;
			}
		}

		public DialogLine GetNextLine(String id = null)
		{
			// set the dialog branch and reset the line count
			if (!String.IsNullOrEmpty (id)) {
                setDialogBranchIndex(id);
                this.lineIndex = 0;
			}

			// initialize dialog branch if it wasn't already initialized, and reset the line count
			else if (String.IsNullOrEmpty(branchIndex)) {
                setDialogBranchIndex();
                this.lineIndex = 0;
			} 

			// reset the count if we've reached the end, or advance the line if there is one to advance to
			else if (this.lineIndex + 1 >= this.branches[this.branchIndex].Dialog.Length) {
				this.lineIndex = 0;
			} else {
				this.lineIndex++;
			}

            DialogLine currLine;
            // Still empty here means no branch passed its requirements, so a default closing line
            // is returned.
            if (!String.IsNullOrEmpty(branchIndex))
            {
                currLine = branches[branchIndex].Dialog[this.lineIndex];
                currLine.DisplayOptions = filterOptions(currLine.Options);
                if (currLine.Function == "random")
                {
                    // Writing through the branch array changes the stored line itself, so the
                    // DisplayOptions set for it persist between calls. Random picks one of all the
                    // options, not only the filtered ones.
                    branches[branchIndex].Dialog[lineIndex].DisplayOptions = getRandomOption(currLine.Options);
                }
                else if (currLine.DisplayOptions == null || currLine.DisplayOptions.Length == 0)
                {
                    // add a "Continue" option to lines that have no options defined, and move on if it's yanked
                    if (branches[branchIndex].Dialog.Length > lineIndex + 1)
                    {
                        branches[branchIndex].Dialog[lineIndex].DisplayOptions = this.getNextLineOptions();
                    }
                    else
                    {
                        branches[branchIndex].Dialog[lineIndex].DisplayOptions = this.getCloseLineOptions();
                    }
                }
                return currLine;
            }
			// Dialog Branch has not been defined by the Data, return a default dialog line.
			else {
				return this.getDefaultLine();
			}
		}

        // shared logic for branch selection
        private void setDialogBranchIndex(String id = null)
        {
            if (String.IsNullOrEmpty(id))
            {
                // try to find one where the requirements check out
                foreach (var key in branches.Keys)
                {
                    if (this.isDialogBranchAvailable(this.branches[key]))
                    {
                        this.branchIndex = key;
                        break;
                    }
                }
            }
            else
            {
                if (branches.ContainsKey(id) && this.isDialogBranchAvailable(this.branches[id]))
                {
                    this.branchIndex = id;
                }
                else
                {
                    // no branch, or failed reqs - try to find another one that works
                    setDialogBranchIndex();
                }
            }
        }

        // get all non-filtered options based on tags
        private DialogOption[] filterOptions(DialogOption[] options)
        {
            var visbleOptions = new List<DialogOption>();
            if (options != null)
            {
                foreach (var opt in options)
                {
                    if (this.isOptionAvailable(opt))
                    {
                        visbleOptions.Add(opt);
                    }
                }
            }
            return visbleOptions.ToArray();
        }

        private bool isOptionAvailable(DialogOption option)
        {
            return (String.IsNullOrEmpty(option.Required) || GameState.instance.HasTag(option.Required));
        }

        private bool isLineAvailable(DialogLine line)
        {
            return (String.IsNullOrEmpty(line.Required) || GameState.instance.HasTag(line.Required));
        }

        private bool isDialogBranchAvailable(DialogBranch convo)
        {
            return (String.IsNullOrEmpty(convo.Required) || GameState.instance.HasTag(convo.Required));
        }

		private DialogLine getDefaultLine()
		{

            var defaultLine = new DialogLine()
            {
                Line = "...",
                DisplayOptions = new DialogOption[1]
            };
			defaultLine.DisplayOptions [0] = this.getNewOption ("Thanks, but I'll be going now", "close");
			return defaultLine;
		}

        // when displaying dialog lines with no predefined options, add a "Continue" option that moves to the next line
        private DialogOption[] getNextLineOptions()
        {
            var options = new DialogOption[]{this.getNewOption("OK", "next")};
            options[0].Default = true;
            return options;
        }

        // when displaying the last dialog line, add a "Close" option that moves closes the dialog branch
        private DialogOption[] getCloseLineOptions()
        {
            // The last line offers Repeat, which replays the current branch by Id, and Close.
            var options = new DialogOption[]{this.getNewOption("Close", "close"),null};
            options[0] = this.getNewOption("Repeat", "");
            options[0].Id = this.branchIndex; // replay the current branch
            options[1] = this.getNewOption("Close", "close");
            return options;
        }

        private DialogOption[] getRandomOption(DialogOption[] options)
        {
            return new DialogOption[] { options[UnityEngine.Random.Range(0, options.Length)] };
        }


        private DialogOption getNewOption(String text, String action) {
			return new DialogOption(){Text = text, Action = action};
		}

	}

    /// <summary>
    /// Shape of one YAML dialog entry; property names map to camelCase keys.
    /// </summary>
    public class DialogBranch
    {
        // Semi-Human readable identifier set by dialog editors.
        public String Id { get; set; }
        public DialogLine[] Dialog { get; set; }
        // Condition required for this dialog thread to be chosen as the starting point.
        public String Required { get; set; }
    }

	public class DialogLine
	{

        public DialogLine()
        {
            // Lines block by default unless the YAML sets block to false.
            Block = true;
        }

		public string Line { get; set; }

        // Alternate dialog line that can override the base line.
        // (technically deprecated - use different dialog branches and requirements instead.
        public string Alt { get; set; }

		public string Action { get; set; }

        // Focus for highlighting.
		public String Object { get; set; }

        // Condition required for this dialog line to be chosen within the branch.
        public String Required { get; set; }

        // Conditions to clear at the start of this dialog line.
		public string Clear { get; set; }

        // Conditions to add at the start, and end of this dialog line.
		public string Add { get; set; }
        public string Addnow { get; set; } // should stay the condition is added to the global list immediately

        // Special functions that alterate how the Dialog is processed, currently only "random" is supported.
		public string Function { get; set; }

        // Delay adding the options to the next line
		public Boolean Block { get; set; }

        // Flag to prevent hiding the dialog for animations, example.
		public Boolean Wait { get; set; }

        // Choices the user has on this dialog Line
		public DialogOption[] Options { get; set; }

        /// <summary>
        /// Filled at runtime by DialogTree and not expected from the YAML.
        /// </summary>
        public DialogOption[] DisplayOptions { get; set; }
	}

	public class DialogOption
	{

		public String Text { get; set; }
        // Condition required for this option to be "clickable" in the UI.
        public String Required { get; set; }
		public string Id { get; set; }
		public string Action { get; set; }
		public string Condition { get; set; }
		public string Add { get; set; }
        public string Addnow { get; set; }
		public string Clear { get; set; }
        public bool Default { get; set; }
	}

	public static class DialogUtils
	{
		/// <summary>
		/// Returns None for null, empty or unrecognised text. Only the first character is
		/// upper-cased, so the rest must already match the enum member's casing.
		/// </summary>
		public static DialogAction ParseAction(string actionString = null)
		{
			DialogAction action = DialogAction.None;
			if (!string.IsNullOrEmpty (actionString)) {
				try {
                    action = (DialogAction)Enum.Parse(typeof(DialogAction), Utils.FirstCharToUpper(actionString));

                    if (action != DialogAction.None)
                    {
                        return action;
                    }
                }
				catch(ArgumentException) {
					action = DialogAction.None;
				}
					
			}
			return action;
		}
	}
}
