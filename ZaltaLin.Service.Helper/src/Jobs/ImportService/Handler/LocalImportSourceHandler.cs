/*
 * Stages an import file from a configured local folder into the output folder and flags the
 * request when a file is found. In exact-name mode (UseFilename == 1) it looks for ImportFilename
 * and places it at FilePathToProcess. Otherwise it takes the oldest *.csv by creation time and
 * records its new path in HasFileProcessFromLocal, which the query and e-mail handlers prefer.
 * DeleteAfterImport == 1 moves the file; any other value copies it.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class LocalImportSourceHandler : IReceiver<ImportJobModel>
    {
        readonly ILog _logger = LogManager.GetLogger(nameof(LocalImportSourceHandler));

        public void Handle(ImportJobModel request)
        {
            // An unset local path means this source is not used, and HasFileToProcessFromLocal
            // stays false.
            if (String.IsNullOrEmpty(request.CustomConfig.LocalPathOfImportFile))
            {
                _logger?.Info("No local source been specified.");
                return;
            }

            if (request.Job.UseFilename == 1)
            {
                var pathCheck = Path.Combine(request.CustomConfig.LocalPathOfImportFile, request.ImportFilename);

                if (File.Exists(pathCheck)) request.HasFileToProcessFromLocal = true;
                else
                    _logger?.Info($"No import file been fetched from {request.CustomConfig.LocalPathOfImportFile}");

                if (!request.HasFileToProcessFromLocal)
                    return;

                var importFile = Path.Combine(request.CustomConfig.LocalPathOfImportFile, request.ImportFilename);

                try
                {
                    // let's move the file to the output directory
                    // incase we have to use the csv as a source; a file of the same name left there
                    // by an earlier run is replaced
                    if(request.Job.DeleteAfterImport == 1)
                    {
                        // File.Move throws when the target exists, so the old staged file is
                        // deleted first. The path comparison keeps the source itself from being
                        // deleted when the local folder is the output folder.
                        if (importFile != request.FilePathToProcess) File.Delete(request.FilePathToProcess);
                        File.Move(importFile, request.FilePathToProcess);
                    }
                    else
                        File.Copy(importFile, request.FilePathToProcess, true);
                    
                }
                catch (Exception e)
                {
                    // A failed move or copy unflags the request, so later handlers skip it, and
                    // marks the task done processing.
                    request.HasFileToProcessFromLocal = false;
                    ImportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
                    _logger?.Error(e);
                }
            }
            else
            {
                if (Directory.Exists(request.CustomConfig.LocalPathOfImportFile))
                {

                    if (Directory.GetFiles(request.CustomConfig.LocalPathOfImportFile, "*.csv").Count() > 0)
                        request.HasFileToProcessFromLocal = true;
                    else _logger?.Info($"No import file been fetched from {request.CustomConfig.LocalPathOfImportFile}");

                    if (!request.HasFileToProcessFromLocal)
                        return;

                    Console.WriteLine("CSV Files in Folder:");
                    // Picks the oldest file by creation time, so files dropped in sequence are
                    // imported one per run in that order. The count check above guarantees a
                    // match.
                    FileInfo fileInfo = new DirectoryInfo(request.CustomConfig.LocalPathOfImportFile)
                                        .GetFiles("*.csv")
                                        .OrderBy(f => f.CreationTime)  // Sort by CreationTime in ascending order
                                        .FirstOrDefault();

                    if (request.Job.DeleteAfterImport == 1)
                    {
                        // If a file of the same name is already in the output folder, the moved
                        // file gets a yyyyMMddhhmmss suffix ("batch.csv" becomes
                        // "batch_<timestamp>.csv"), so the move does not fail on an existing
                        // target. The copy branch below overwrites instead.
                        if (File.Exists(Path.Combine(request.CustomConfig.OutputPath, fileInfo.Name)))
                        {
                            string fileNew = Path.GetFileNameWithoutExtension(fileInfo.Name) + "_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".csv";
                            File.Move(fileInfo.FullName, Path.Combine(request.CustomConfig.OutputPath, fileNew));
                            request.HasFileProcessFromLocal = Path.Combine(request.CustomConfig.OutputPath, fileNew);
                        }
                        else
                        {
                            File.Move(fileInfo.FullName, Path.Combine(request.CustomConfig.OutputPath, fileInfo.Name));
                            request.HasFileProcessFromLocal = Path.Combine(request.CustomConfig.OutputPath, fileInfo.Name);
                        }
                    }
                    else
                    {
                        File.Copy(fileInfo.FullName, Path.Combine(request.CustomConfig.OutputPath, fileInfo.Name), true);
                        request.HasFileProcessFromLocal = Path.Combine(request.CustomConfig.OutputPath, fileInfo.Name);
                    }
                }
                else
                {
                    Console.WriteLine("Folder does not exist.");
                }
            }
        }
    }
    }
