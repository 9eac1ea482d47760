/*
 * Shows a tree of firmware folders and files that fills itself in only when a folder is opened,
 * and turns each checked firmware file into an output folder under FDFUtils.FDFRootFolder. Opening
 * a folder node lists its subfolders at once and sorts its files on a background task, counting
 * down ExpandRemainingCount as each file is handled. Generate walks the checked nodes on the
 * caller's thread, expands checked folders through the UI thread, waits for each folder's count to
 * reach zero, then recurses and runs GenerateFDF on checked file nodes. GenerateFDF picks a
 * per-product path that stages files in a temporary folder, calls GenerateBinFiles to run the
 * Python extraction script and copy results, and marks the node with a status image. Changes to
 * the control made from a worker thread are routed through SafeCall, SafeAdd or SafeSetImageKey,
 * which use Invoke when required.
 */
using ObsaTec.CustomClasses;
using ObsaTec.OSV;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ObsaTec.OSV.FDF
{
    public class FDFTree : CheckableTreeView
    {
        /// <summary>
        /// Signature of the status-message callback raised after each file succeeds or fails.
        /// </summary>
        public delegate void OnTreeEventMessage(string message);

        /// <summary>
        /// Keys for the status images; they must match the keys used when Generate builds the
        /// ImageList.
        /// </summary>
        private string imagekey_empty = "empty";
        private string imagekey_generating = "Generating...";
        private string imagekey_generated = "Generated";
        private string imagekey_failed = "Failed";

        /// <summary>
        /// Python interpreter path passed to the extraction script; Generate sets it before any
        /// file is processed.
        /// </summary>
        private string _pythonExePath;

        /// <summary>
        /// Raised directly, not through Invoke, so handlers run on whatever thread called Generate
        /// and have to marshal any UI work themselves.
        /// </summary>
        public OnTreeEventMessage TreeEvent;
        /// <summary>
        /// Set by Abort and checked by ExpandAndGenerateFDF; Generate clears it only when its loop
        /// ends, so a stop request ends the current run without carrying over to the next.
        /// </summary>
        private bool abort;

        /// <summary>
        /// Routes the expand events to the folder node being opened so it can load its contents on
        /// first use.
        /// </summary>
        public FDFTree()
        {
            this.BeforeExpand += FDFTree_BeforeExpand;
            this.AfterExpand += FDFTree_AfterExpand;
        }

        public string FDFProdName { get; set; }

        /// <summary>
        /// Only folder nodes carry a placeholder child, so other node types are ignored.
        /// </summary>
        private void FDFTree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            FDFTreeFolderNode node = e.Node as FDFTreeFolderNode;
            if (node != null)
            {
                node.AfterExpand();
            }
        }

        /// <summary>
        /// Loads the folder before it opens; nodes of other types have nothing to load.
        /// </summary>
        private void FDFTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            FDFTreeFolderNode node = e.Node as FDFTreeFolderNode;
            if (node != null) 
            {
                node.BeforeExpand();                
            }
        }
        
        /// <summary>
        /// Uses the path itself as the displayed text.
        /// </summary>
        public FDFTreeRootNode AddRootNode(string rootPath)
        {
            return AddRootNode(rootPath, rootPath);
        }

        /// <summary>
        /// Selection mode turns off checkboxes for the whole control, so Mode has to be set before
        /// roots are added for that to take effect.
        /// </summary>
        public FDFTreeRootNode AddRootNode(string rootPath, string displayText)
        {
            if (Mode == FDFTreeMode.Selection)
            {
                CheckBoxes = false;
            }

            FDFTreeRootNode node = new FDFTreeRootNode(rootPath, displayText);
            Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Runs the add delegate on the UI thread when needed; Invoke blocks the worker until the
        /// delegate returns, otherwise it runs in place. The delegate's int result is discarded.
        /// </summary>
        public void SafeAdd(FDFTreeNode parent, FDFTreeNode newNode, Func<FDFTreeNode, FDFTreeNode, int> call)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(call, new object[] { parent, newNode});
            }
            else
            {
                call(parent, newNode);
            }          
        }

        /// <summary>
        /// Has to run on a worker thread: ExpandAndGenerateFDF sleeps while background file tasks
        /// post their node additions to the UI thread through Invoke, and those posts could not be
        /// handled while the UI thread itself is asleep. Errors for single files are caught inside
        /// GenerateFDF, so one failure does not stop the loop.
        /// </summary>
        internal void Generate(string pythonExePath)
        {
            if (ImageList == null)
            {
                // Builds the ImageList on the UI thread once; later runs reuse it.
                SafeCall(null,
                    delegate(FDFTreeNode nullnode)
                    {
                        ImageList = new ImageList();
                        ImageList.Images.Add(imagekey_empty, global::ObsaTec.Properties.Resources.empty);
                        ImageList.Images.Add(imagekey_failed, global::ObsaTec.Properties.Resources.Failed);
                        ImageList.Images.Add(imagekey_generated, global::ObsaTec.Properties.Resources.Completed);
                        ImageList.Images.Add(imagekey_generating, global::ObsaTec.Properties.Resources.generating);
                        return true;
                    });
            }
            _pythonExePath = pythonExePath;
            // Each entry from CheckedNodes is walked recursively by ExpandAndGenerateFDF.
            foreach (FDFTreeNode node in CheckedNodes)
            {
                ExpandAndGenerateFDF(node);
            }

            abort = false;
        }

        /// <summary>
        /// Depth-first walk: expand this node if checked, wait until its files are sorted, visit
        /// its children, then generate this node if it is a checked file node. For example, a
        /// checked folder holding two matching files is expanded, the loop waits until both files
        /// have been handled, and each file child is then visited and generated.
        /// </summary>
        private void ExpandAndGenerateFDF(FDFTreeNode node)
        {
            if (abort)
            {
                return;
            }

            // Expand raises BeforeExpand, which is what loads a folder; it goes through SafeCall
            // because the walk runs off the UI thread.
            if (node.Checked)
            {
                if (!SafeCall(node,
                    delegate(FDFTreeNode newNode) { return newNode.IsExpanded; }))
                {
                    SafeCall(node,
                    delegate(FDFTreeNode newNode)
                    {
                        newNode.Expand();
                        return true;
                    });
                }
            }

            // A folder that was never expanded keeps a count of zero and passes straight through;
            // otherwise this polls once a second until the background task has handled every file
            // listed in BeforeExpand.
            while (node is FDFTreeFolderNode && ((FDFTreeFolderNode)node).ExpandRemainingCount != 0)
            {
                Thread.Sleep(1000);
            }

            // An unexpanded folder's only child is the placeholder, and a file node may hold error
            // nodes from earlier runs; neither kind is a file node, so they produce no output.
            foreach (FDFTreeNode child in node.Nodes)
            {
                ExpandAndGenerateFDF(child);
            }

            // Checked again so an abort requested while the children were processed also skips
            // this file.
            if (abort)
            {
                return;
            }

            if (node.Checked && node is FDFTreeFileNode)
            {
                GenerateFDF(node as FDFTreeFileNode);
            }
        }

        /// <summary>
        /// Runs a bool-returning delegate on the UI thread when needed and returns its result; used
        /// both to read and to change nodes.
        /// </summary>
        public bool SafeCall(FDFTreeNode newNode, Func<FDFTreeNode, bool> call)
        {
            if (this.InvokeRequired)
            {
                return (Boolean)this.Invoke(call, new object[] { newNode });
            }
            else
            {
                return call(newNode);
            }
        }

        /// <summary>
        /// Same marshalling as SafeCall, with the image key passed as a second argument.
        /// </summary>
        public bool SafeSetImageKey(FDFTreeNode newNode, string key, Func<FDFTreeNode, string, bool> call)
        {
            if (this.InvokeRequired)
            {
                return (Boolean)this.Invoke(call, new object[] { newNode, key });
            }
            else
            {
                return call(newNode, key);
            }
        }

        /// <summary>
        /// Writes one output folder: runs the extraction script on tddFile, makes sure
        /// dump_event_log.exe is available, copies the listed file kinds from sourceDir into
        /// targetDir, then marks the node as generated and reports success. Any exception
        /// propagates to GenerateFDF, which marks the node failed.
        /// </summary>
        private void GenerateBinFiles(FDFTreeFileNode fDFTreeFileNode, string tddFile, string sourceDir, string targetDir )
        {
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }

            // The script is expected in an OSV subfolder beside the running executable.
            string extractTddBinsScript = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"OSV\extractTddBins.py");
            FDFUtils.GenerateBinFiles(_pythonExePath, extractTddBinsScript, tddFile);

            string[] dumpEventLogExe = Directory.GetFiles(sourceDir, @"dump_event_log.exe");
            // Only Voyager can recover a missing executable from a tools archive; for any other
            // product a missing executable fails the file.
            if (dumpEventLogExe.Length == 0 && FDFProdName == ProductNames.Voyager)
            {
                copyExeFileFromToolsFolder(fDFTreeFileNode, targetDir);
            }
            else if (dumpEventLogExe.Length == 0)
            {
                throw new ArgumentException("dump_event_log.exe file is missing");
            }

            // Runs after the executable check, so for Voyager a recovered executable already sits
            // in targetDir.
            FDFUtils.CopyAllFiles(sourceDir, targetDir, ".xml", ".dob", ".exe", ".json", "mark_as_mfg.bin", "reportdefect.bin", "smart.bin");

            SafeSetImageKey(fDFTreeFileNode, imagekey_generated, delegate(FDFTreeNode node, string key)
            {
                node.ImageKey = key;
                return true;
            });
            if (TreeEvent != null)
            {
                TreeEvent(string.Format("FDF generated from  '{0}' Sucessfully.Target - '{1}'", fDFTreeFileNode.FilePath, targetDir));
            }
        }

        /// <summary>
        /// Finds dump_event_log.exe in a tools archive and copies it into targetDir. A node named
        /// "...internal.zip" is itself the archive to search; otherwise the archive name is built
        /// from the first three underscore parts of the file name, so "A_B_C_D.zip" looks for
        /// "A_B_C_tools.zip", which must appear as a sibling node in the same folder.
        /// </summary>
        private void copyExeFileFromToolsFolder(FDFTreeFileNode fDFTreeFileNode, string targetDir)
        {
            bool backupFirmwareFound = false;
            string toolsFile = String.Empty;
            var firmwareFileNameSplit = fDFTreeFileNode.FileName.Split('_');
            string toolsFilePath = string.Empty;

            if (fDFTreeFileNode.FileName.EndsWith("internal.zip"))
            {
                // we are using a validated firmware for copying dump-event-log.exe
                toolsFile = fDFTreeFileNode.FileName;
                toolsFilePath = Path.Combine(Path.GetDirectoryName(fDFTreeFileNode.FilePath), toolsFile);
            }
            else
            {
                // generate name of the tools file corresponding to the manufacturing firmware file here.
                if (firmwareFileNameSplit.Length >= 3)
                {
                    // With fewer than three parts no tools name can be built, so the file is
                    // rejected.
                    toolsFile = firmwareFileNameSplit[0] + '_' + firmwareFileNameSplit[1] + '_' + firmwareFileNameSplit[2] + '_' + "tools.zip" ;
                }
                else
                {
                    throw new ArgumentException("InvalidFirmwareFile");
                }
                
                // check if the generated Tools zip pair firmware is part of this directory?
                foreach (TreeNode child in fDFTreeFileNode.Parent.Nodes)
                {
                    if(child.Text == toolsFile)
                    {
                        backupFirmwareFound = true;
                        break;
                    }
                }
                // Show error and prompt to copy choose the backup firmware
                if (!backupFirmwareFound)
                {
                    throw new ArgumentException(string.Format("'{0}' is missing. Please copy the '{0}' file to the current directory.", toolsFile));
                }
                //here, we have the corresponding backup firmware
                toolsFilePath = Path.Combine(Path.GetDirectoryName(fDFTreeFileNode.FilePath), toolsFile);
            }
            
            // extract the (all) files in the Backup firmware to a temporary directory
            string toolsTempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Extracts into a fresh random folder under the system temp path so separate runs do
            // not collide.
            Directory.CreateDirectory(toolsTempDir);
            CustomClasses.SevenZipTools.ExtractAll(toolsFilePath, toolsTempDir);
            bool exeFileCopied = false;
            // For an internal archive the executable is searched in each top-level subfolder and
            // copying stops at the first subfolder that has it; for a tools archive only the
            // extraction root is searched.
            if (fDFTreeFileNode.FileName.EndsWith("internal.zip"))
            {
                // Retrieve only the dump_event_log.exe file from this zip, and copy to the tddbinfiles folder            
                string[] dirPaths = null;
                dirPaths = Directory.GetDirectories(toolsTempDir);
                foreach (string dirPath in dirPaths)
                {
                    string[] dumpEventLogExeFromTools = Directory.GetFiles(dirPath, @"dump_event_log.exe");
                    if (dumpEventLogExeFromTools.Length != 0)
                    {
                        foreach (string srcFileWithPath in dumpEventLogExeFromTools)
                        {
                            string destFileWithPath = Path.Combine(targetDir, Path.GetFileName(srcFileWithPath));
                            // Overwrites any existing copy in targetDir.
                            File.Copy(srcFileWithPath, destFileWithPath, true);
                        }
                        exeFileCopied = true;
                        break;
                    }
                }
            }
            else
            {
                string[] dumpEventLogExeFromTools = Directory.GetFiles(toolsTempDir, @"dump_event_log.exe");
                if (dumpEventLogExeFromTools.Length != 0)
                {
                    foreach (string srcFileWithPath in dumpEventLogExeFromTools)
                    {
                        string destFileWithPath = Path.Combine(targetDir, Path.GetFileName(srcFileWithPath));
                        File.Copy(srcFileWithPath, destFileWithPath, true);
                    }
                    exeFileCopied = true;
                }
            }

            if (!exeFileCopied) //Invalid tools file, should not reach here
            {
                throw new ArgumentException("dump_event_log.exe file is missing");
            }

            // Removes the extraction folder once the executable has been copied.
            Directory.Delete(toolsTempDir, true);
        }

        /// <summary>
        /// Extracts the Voyager archive and maps each output path to the extracted top-level folder
        /// it comes from; a folder counts only if its first .dob file passes
        /// FDFUtils.IsValidFDFVoyagerFirmware. The temp folder is handed back through the ref
        /// parameter as soon as it is named, so the caller's cleanup can remove it even if
        /// extraction or a later step throws. Two folders giving the same output path make
        /// Dictionary.Add throw, which fails the file.
        /// </summary>
        private static Dictionary<string, string> getVoyagerFDFtargets(string fwfolderfile, ref string tempDirectory)
        {
            var voyagerfdftargets = new Dictionary<string, string>();
           
            tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDirectory);
            CustomClasses.SevenZipTools.ExtractAll(fwfolderfile, tempDirectory);
            string[] folders = null;
            folders = Directory.GetDirectories(tempDirectory);
            foreach (string folder in folders)
            {
                string[] dobFiles = Directory.GetFiles(folder, @"*.dob");
                if (dobFiles.Length != 0 && FDFUtils.IsValidFDFVoyagerFirmware(dobFiles[0]))
                {
                    string voyagerfdfTarget = FDFUtils.GetVoyagerFDFPath(dobFiles[0]);
                    voyagerfdftargets.Add(voyagerfdfTarget, folder);
                }
            }

            return voyagerfdftargets;
        }

        /// <summary>
        /// Generates output for one file node, choosing the steps by FDFProdName. Any failure is
        /// caught here, shown as a failed image plus a child node holding the message, and reported
        /// through TreeEvent, so the walk goes on with the next node. The finally block removes
        /// whatever temp folder the chosen path recorded.
        /// </summary>
        private void GenerateFDF(FDFTreeFileNode fDFTreeFileNode)
        {
            string tempDirectory = string.Empty;
            try
            {
                SafeSetImageKey(fDFTreeFileNode, imagekey_generating, delegate(FDFTreeNode node, string key)
                    {
                        node.ImageKey = key;
                        return true;
                    });

                // Copies the firmware's related files into a temp folder and runs GenerateBinFiles
                // there, writing to a path derived from the file name.
                if (FDFProdName == ProductNames.CloudSpeed1K || FDFProdName == ProductNames.Pegasus)
                {
                    string rootfdftarget = string.Empty;
                    rootfdftarget = FDFUtils.GetCS1K_FDF_Path_Structure(Path.GetFileNameWithoutExtension(fDFTreeFileNode.FileName));
                    rootfdftarget = Path.Combine(FDFUtils.FDFRootFolder, rootfdftarget);
                    string tempDir = string.Empty;
                    string tddFile = string.Empty;

                    string srcDir = Path.GetDirectoryName(fDFTreeFileNode.FilePath);
                    tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    Directory.CreateDirectory(tempDir);
                    tempDirectory = tempDir;

                    // Picks every .exe and .xml in the firmware's folder plus any file whose path
                    // contains the firmware's base name; for "X.dob" that takes in files such as
                    // "X.tdd" and "X_manifest.json".
                    IEnumerable<string> files = Directory.GetFiles(srcDir).Where(s => (s.EndsWith(".exe") || s.EndsWith(".xml") || s.Contains(Path.GetFileNameWithoutExtension(fDFTreeFileNode.FilePath))));

                    foreach (string file in files)
                    {
                        File.Copy(file, Path.Combine(tempDir, Path.GetFileName(file)));
                    }

                    // The .tdd must share the firmware's base name exactly, e.g. "X.dob" needs
                    // "X.tdd".
                    tddFile = Path.Combine(tempDir, string.Format("{0}.tdd", Path.GetFileNameWithoutExtension(fDFTreeFileNode.FilePath)));
                    if(!File.Exists(tddFile))
                    {
                        throw new Exception("tdd file not found");
                    }
                    GenerateBinFiles(fDFTreeFileNode, tddFile, tempDir, rootfdftarget);
                }
                else if (FDFProdName == ProductNames.Optimus || FDFProdName == ProductNames.Odyssey || FDFProdName == ProductNames.Orion)
                {
                    // These products ship a single archive handled by GenerateFDFs, which deletes
                    // its own temp folder, so tempDirectory stays empty here.
                    GenerateFDFs(fDFTreeFileNode);
                }
                else if (FDFProdName == ProductNames.Voyager)
                {
                    // tempDirectory is filled through the ref parameter so the finally block below
                    // deletes the extraction.
                    var voyagerfdftargets = getVoyagerFDFtargets(fDFTreeFileNode.FilePath, ref tempDirectory);
                    foreach (KeyValuePair<string, string> voyagerfdftarget in voyagerfdftargets)
                    {
                        string voyagerfdfTarget = Path.Combine(FDFUtils.FDFRootFolder, voyagerfdftarget.Key);
                        string tddFile = string.Empty;
                        string[] tddFiles = Directory.GetFiles(voyagerfdftarget.Value, @"*.tdd");

                        // Each extracted folder must hold exactly one .tdd; none or several fail
                        // the whole file.
                        if(tddFiles.Length != 1)
                        {
                            throw new Exception("tdd file not found");
                        }

                        tddFile = tddFiles[0];
                        GenerateBinFiles(fDFTreeFileNode, tddFile, voyagerfdftarget.Value, voyagerfdfTarget);
                        // GetFileNameWithoutExtension already strips folders, so LastIndexOf
                        // returns -1 and the substring starts at 0, keeping the whole name; e.g.
                        // "abc.tdd" gives "abc".
                        string srcFileName = Path.GetFileNameWithoutExtension(tddFile).Substring(Path.GetFileNameWithoutExtension(tddFile).LastIndexOf('\\') + 1);                  

                        // The folder named after the .tdd inside the target is renamed to
                        // tddbinfiles, replacing any copy left by an earlier run.
                        string branchTddBinDir = Path.Combine(voyagerfdfTarget, "tddbinfiles");
                        if (Directory.Exists(branchTddBinDir))
                        {
                            Directory.Delete(branchTddBinDir, true);
                        }

                        Directory.Move(Path.Combine(voyagerfdfTarget, srcFileName), branchTddBinDir);

                        //Rename Xml file to diag.xml
                        string[] xmlFiles = Directory.GetFiles(voyagerfdfTarget, @"*.xml").Where(fileName => !string.Equals(fileName, Path.Combine(voyagerfdfTarget, "diag.xml"))).ToArray();       
                        // xmlFiles was listed without diag.xml, so the old diag.xml is never the
                        // source; the first other .xml replaces it. If there is no other .xml,
                        // xmlFiles[0] throws and the catch marks the file failed.
                        branchTddBinDir = Path.Combine(voyagerfdfTarget, "diag.xml");
                        if (File.Exists(branchTddBinDir))
                        {
                            File.Delete(branchTddBinDir);
                        }

                        File.Move(xmlFiles[0], branchTddBinDir);
                    }

                    // Checked after the loop, so an archive with no usable folders fails only
                    // after extraction.
                    if (voyagerfdftargets.Count == 0)
                    {
                        throw new ArgumentException("InvalidFirmwareFile");
                    }
                }
                else
                {
                    throw new ArgumentException("InvalidProductType");
                }


            }
            catch (Exception ex)
            {
                SafeSetImageKey(fDFTreeFileNode, imagekey_failed, delegate(FDFTreeNode node, string key)
                {
                    node.ImageKey = key;
                    return true;
                });
                // The error text becomes a child node that copies the file node's check state.
                SafeAdd(fDFTreeFileNode, new FDFTreeNode(ex.Message),
                    delegate(FDFTreeNode parent, FDFTreeNode child)
                    {
                        int result = parent.Nodes.Add(child);
                        child.Checked = parent.Checked;
                        return result;
                    });
                if (TreeEvent != null)
                {
                    TreeEvent(string.Format("FDF Generation failed for path '{0}' with error '{1}'", fDFTreeFileNode.FilePath, ex.Message));
                }
                
            }
            finally
            {
                // Cleanup errors are ignored so they cannot replace the outcome already shown on
                // the node.
                try
                {
                    if (!string.IsNullOrEmpty(tempDirectory) && Directory.Exists(tempDirectory))
                    {
                        Directory.Delete(tempDirectory, true);
                    }
                }
                catch
                {
                    // ignore
                }
            }
        }

        
        /// <summary>
        /// Extracts the archive into a temp folder, requires exactly one .tdd at the top of the
        /// extraction, and hands both to GenerateBinFiles; the output path comes from
        /// FDFUtils.GetFDFPath applied to the file name without extension. There is no catch here,
        /// so errors reach GenerateFDF while this finally still deletes the temp folder.
        /// </summary>
        private void GenerateFDFs(FDFTreeFileNode fDFTreeFileNode)
        {
            string tempDirectory = string.Empty;

            string rootfdftarget = string.Empty;
            rootfdftarget = FDFUtils.GetFDFPath(Path.GetFileNameWithoutExtension(fDFTreeFileNode.FilePath));
            rootfdftarget = Path.Combine(FDFUtils.FDFRootFolder, rootfdftarget);
                    
            // The folder is created before the try, so if creation fails there is nothing to
            // delete and the exception goes straight to the caller.
            string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Directory.CreateDirectory(tempDir);
            tempDirectory = tempDir;

            try
            {
                CustomClasses.SevenZipTools.ExtractAll(fDFTreeFileNode.FilePath, tempDirectory);

                string tddFile = string.Empty;
                // Only the top level of the extraction is searched, so a .tdd inside a subfolder
                // is not found.
                string[] tddFiles = Directory.GetFiles(tempDirectory, @"*.tdd");

                if (tddFiles.Length != 1)
                {
                    throw new Exception("tdd file not found");
                }

                tddFile = tddFiles[0];
                GenerateBinFiles(fDFTreeFileNode, tddFile, tempDirectory, rootfdftarget);
            }
            finally
            {
                try
                {
                    if (Directory.Exists(tempDirectory))
                    {
                        Directory.Delete(tempDirectory, true);
                    }
                }
                catch
                {
                    // ignore
                }
            }
        }

        public FDFTreeMode Mode { get; set; }
        /// <summary>
        /// Only sets the flag; the walk stops at its next check, and a file already being generated
        /// finishes first.
        /// </summary>
        internal void Abort()
        {
            abort = true;
        }
    }

    /// <summary>
    /// Base for every node in the tree; FileName holds the name used to build paths, while Text may
    /// be changed for display.
    /// </summary>
    public class FDFTreeNode : TreeNode
    {
        public string FileName { get; set; }

        public FDFTreeNode(string name)
        {
            this.Text = name;
            this.FileName = name;
            this.ImageIndex = -1;
        }    
  
        /// <summary>
        /// Builds the full path by recursing up the parent chain until an FDFTreeRootNode returns
        /// its stored path; e.g. root "C:\fw", folder "rel", file "a.7z" gives "C:\fw\rel\a.7z".
        /// The parent must be a folder node, and a node with no parent throws.
        /// </summary>
        public virtual string FilePath
        {
            get
            {
                if (Parent == null)
                {
                    throw new ArgumentException("Unable to get path, Parent is null");
                }
                return String.Format(@"{0}\{1}", ((FDFTreeFolderNode)Parent).FilePath, FileName);
            }
        }
    }

    /// <summary>
    /// Folder node that loads its subfolders and matching files the first time it is expanded.
    /// </summary>
    public class FDFTreeFolderNode : FDFTreeNode
    {
        private object _countLock = new object();
        private const string OptimusFWExtn = ".7z";
        private const string OrionFWExtn = ".7z";
        private const string FWExtn = ".dob";
        private const string CloudSpeedFWExtn = ".dob";
        private const string VoyagerExtn = ".zip";
        /// <summary>
        /// How many listed files the background task has still to sort; decremented under
        /// _countLock because Parallel.ForEach handles files on several threads at once, and polled
        /// by ExpandAndGenerateFDF.
        /// </summary>
        public int ExpandRemainingCount;
        private TreeNode tempNode;

        public FDFTreeFolderNode(string name) : base(name)
        {
            // The placeholder child gives the node an expand glyph before its contents are known;
            // AfterExpand removes it.
            tempNode = new FDFTreeNode("Expanding...");

            this.Nodes.Add(tempNode);      
        }

        /// <summary>
        /// Loads the folder once: subfolders are added on the calling thread, while files are
        /// sorted on a background task that is not awaited, so file nodes may appear after this
        /// method returns.
        /// </summary>
        public void BeforeExpand()
        {
            if (SubNodesPopulated)
            {
                return;
            }

            try
            {
                string[] files;
                string[] subdirs;
                try
                {
                    files = Directory.GetFiles(FilePath);
                    // Set before the task starts so a waiting walk sees the full number; with no
                    // files it is zero and no wait happens.
                    ExpandRemainingCount = files.Length;

                    bool showFolders = true;
                    subdirs = Directory.GetDirectories(FilePath);

                    // In Manage mode a folder containing any .dob file is treated as a firmware
                    // folder and its subfolders are hidden.
                    if (this.FDFTree.Mode == FDFTreeMode.Manage)
                    {
                        string dobFile = files.FirstOrDefault(f => f.EndsWith(".dob"));
                        if (!string.IsNullOrEmpty(dobFile))
                        {
                            showFolders = false;
                        }
                    }

                    if (showFolders)
                    {
                        foreach (string subdir in subdirs)
                        {
                            var treeNode = new FDFTreeFolderNode(Path.GetFileName(subdir));
                            // Check state is set before the add and applied again by the delegate
                            // once the node has a parent.
                            treeNode.Checked = this.Checked;
                            this.FDFTree.SafeAdd(this, treeNode,
                                delegate(FDFTreeNode parent, FDFTreeNode child)
                                {
                                    int result = parent.Nodes.Add(child);
                                    child.Checked = parent.Checked;
                                    return result;
                                });
                        }
                    }

                    // The task's result is discarded; completion is tracked only through
                    // ExpandRemainingCount.
                    System.Threading.Tasks.Task.Factory.StartNew(delegate()
                    {
                        return System.Threading.Tasks.Parallel.ForEach(files, delegate(string file)
                        {
                            try
                            {
                                string ext = Path.GetExtension(file);
                                ProductType prodType = ProductType.Unknown;
                                // In Manage mode a file becomes a node only if it matches the
                                // tree's product and passes that product's file test; e.g. with
                                // Voyager any .zip qualifies. CloudSpeed1K and Pegasus share one
                                // test, as do Orion, Optimus and Odyssey.
                                if (this.FDFTree.Mode == FDFTreeMode.Manage) {
                                    bool prodFound = false;
                                    if (this.FDFTree.FDFProdName == ProductNames.Voyager && ext == VoyagerExtn)
                                    {
                                        prodFound = true;
                                        prodType = ProductType.Voyager;
                                    }
                                    else if (this.FDFTree.FDFProdName == ProductNames.CloudSpeed1K && (IsCloudSpeedFW(file)))
                                    {
                                        prodFound = true;
                                        prodType = ProductType.CloudSpeed;
                                    }
                                    else if (this.FDFTree.FDFProdName == ProductNames.Pegasus && (IsCloudSpeedFW(file)))
                                    {
                                        prodFound = true;
                                        prodType = ProductType.Pegasus;
                                    }
                                    else if (this.FDFTree.FDFProdName == ProductNames.Orion && IsOrionFW(file))
                                    {
                                        prodFound = true;
                                        prodType = ProductType.Orion;
                                    }
                                    else if (this.FDFTree.FDFProdName == ProductNames.Optimus && IsOptimusFW(file))
                                    {
                                        prodFound = true;
                                        prodType = ProductType.Optimus;
                                    }
                                    else if (this.FDFTree.FDFProdName == ProductNames.Odyssey && IsOptimusFW(file))
                                    {
                                        prodFound = true;
                                        prodType = ProductType.Odyssey;
                                    }
                            
                                    if (prodFound)
                                    {
                                        this.FDFTree.SafeAdd(this, new FDFTreeFileNode(Path.GetFileName(file), prodType),
                                        delegate(FDFTreeNode parent, FDFTreeNode child)
                                        {
                                            int result = parent.Nodes.Add(child);
                                            child.Checked = parent.Checked;
                                            return result;
                                        });
                                    }
                                }
                                else if (this.FDFTree.Mode == FDFTreeMode.Selection)
                                {
                                    // Selection mode lists every .dob file, tagged CloudSpeed
                                    // whatever the product name.
                                    if (IsFirmwareFile(file))
                                    {
                                        this.FDFTree.SafeAdd(this, new FDFTreeFileNode(Path.GetFileName(file), ProductType.CloudSpeed),
                                        delegate(FDFTreeNode parent, FDFTreeNode child)
                                        {
                                            int result = parent.Nodes.Add(child);
                                            child.Checked = parent.Checked;
                                            return result;
                                        });
                                    }
                                }
                                else
                                {
                                    // In any other mode files are listed only inside a folder
                                    // whose name equals PathUtils.TestConfigsFolderName ignoring
                                    // case, and then every file there is listed.
                                    string currentFolderName = Path.GetFileName(FilePath);
                                    if (String.Equals(currentFolderName, PathUtils.TestConfigsFolderName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        showFolders = false;
                                        this.FDFTree.SafeAdd(this, new FDFTreeFileNode(Path.GetFileName(file), ProductType.Unknown),
                                        delegate(FDFTreeNode parent, FDFTreeNode child)
                                        {
                                            int result = parent.Nodes.Add(child);
                                            child.Checked = parent.Checked;
                                            return result;
                                        });
                                    }
                                }

                            }
                            catch
                            {
                                // ignore exceptions - don't want to crash adding a file node
                            }
                            finally
                            {
                                // In finally so the count still drops when a file throws;
                                // otherwise the walk would keep waiting on this folder.
                                lock (_countLock)
                                {
                                    ExpandRemainingCount--;
                                }
                            }
                        });
                    });
                }
                catch (Exception)
                {
                    // Listing failed, for example because the location is unreachable; the user is
                    // told, and the finally below still marks the folder as loaded, so it is not
                    // listed again.
                    MessageBox.Show("Unable to expand, Please check if location is accessible", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            finally
            {
                SubNodesPopulated = true;
            }
        }

        public void AfterExpand()
        {
            // Removes the placeholder once the folder has opened.
            this.Nodes.Remove(tempNode);
        }

        private bool IsOptimusFW(string file)
        {
            return ISOptimusOrOrionFW(file);
        }

        private bool IsOrionFW(string file)
        {
            return ISOptimusOrOrionFW(file);
        }

        /// <summary>
        /// True for a .7z name with at least five underscore parts, the last being "internal"; e.g.
        /// "P_Q_R_S_internal.7z" passes, "P_Q_internal.7z" does not.
        /// </summary>
        private bool ISOptimusOrOrionFW(string file)
        {
            if (!(Path.GetExtension(file) == OptimusFWExtn) && !(Path.GetExtension(file) == OrionFWExtn)) return false;
            var fileNameOnly = Path.GetFileNameWithoutExtension(file);
            string[] tokens = fileNameOnly.Split('_');
            int len = tokens.Length;
            if (len >= 5 && tokens[len - 1] == "internal")
            {               
                return true;
            }
            return false;
        }

        private bool IsFirmwareFile(string file)
        {
            return (Path.GetExtension(file) == FWExtn);
        }

        /// <summary>
        /// True for a .dob file with a sibling "&lt;name&gt;_manifest.json"; e.g. "X.dob" needs
        /// "X_manifest.json" in the same folder.
        /// </summary>
        private bool IsCloudSpeedFW(string file)
        {
            if (!(Path.GetExtension(file) == FWExtn)) return false;
            var fileNameOnly = Path.GetFileNameWithoutExtension(file);
            string manifestFile = Path.Combine(Path.GetDirectoryName(file), String.Format(@"{0}_manifest.json", fileNameOnly));
            if (File.Exists(manifestFile))
            {
                return true;
            }
            return false;
        }

        public bool SubNodesPopulated { get; set; }
        /// <summary>
        /// Cast of the owning TreeView; null until the node has been added to a tree.
        /// </summary>
        public FDFTree FDFTree
        {
            get
            {
                return (FDFTree)TreeView;
            }
        }
    }

    /// <summary>
    /// Top of the path chain: FileName and Text start as the full path, displayText replaces only
    /// the shown Text, and FilePath returns the stored path without consulting a parent.
    /// </summary>
    public class FDFTreeRootNode : FDFTreeFolderNode
    {
        private string _path;

        public FDFTreeRootNode(string path) : this(path, path)
        {
        }

        public FDFTreeRootNode(string path, string displayText) : base(path)
        {
            _path = path;
            if (!String.IsNullOrEmpty(displayText))
            {
                this.Text = displayText;
            }
        }

        public override string FilePath
        {
            get { return _path; }
        }
    }

    /// <summary>
    /// File node whose ProdType records how BeforeExpand sorted it.
    /// </summary>
    public class FDFTreeFileNode : FDFTreeNode
    {
        public FDFTreeFileNode(string name, ProductType prodType) : base(name)
        {
            this.ProdType = prodType;
        }

        public override string FilePath
        {
            get
            {
                return base.FilePath;
            }
        }

        public ProductType ProdType { get; set; }
    }
}
