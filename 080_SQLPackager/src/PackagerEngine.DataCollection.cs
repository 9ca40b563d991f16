using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using ZalriLio.Compression.ZLib;
using ZalriLio.Shared.Utils;
using ZalriLio.SQLPackager.Common;
using ZalriLio.SQLPackager.Engine;
using RESOURCES = ZalriLio.SQLPackager.Common.RESOURCES;

internal partial class ResourceBatchWriter
{
    readonly PackagerEngine _packagerEngine;

    ArrayList _dataFileList;
    ArrayList _batchList;

    int _batchLengths;          // total length of all batches (in this file only, not including previous files)
    int _batchTotalBatchCount;  // total number of batches, including in previous files
    int _currentFileBatchCount; // current file number of batches, not including previous files
    int _fileCount;             // number of data packets, recorded when finished

    public PackagerOptions Options
    {
        get { return _options; }
        set { _options = value; }
    }

    public int BatchCount
    {
        get { return _currentFileBatchCount; }
    }

    public int FileCount
    {
        get { return _fileCount; }
    }

    public ResourceBatchWriter(PackagerEngine packagerEngine)
    {
        _packagerEngine = packagerEngine;
        _packagerEngine.SetStoreIndex(0);
        _dataFileList = new ArrayList();
        _batchList = new ArrayList();
        _batchLengths = 0;
        _batchTotalBatchCount = 0;
        _currentFileBatchCount = 0;
        _fileCount = 0;
    }

    // Add a batch
    public void AddBatch(string s)
    {
        _batchList.Add(s);
        _batchLengths += s.Length;
        _currentFileBatchCount++;
        if ((_packagerEngine.UsesCompression && _batchLengths > 2097152)
            || (!_packagerEngine.UsesCompression && _batchLengths > 2097152))
        {
            WriteBatchFile();
        }
    }

    // Write any partial batches to a data file. Called at the end of the code script.
    public void Finish()
    {
        WriteBatchFile();
        FlushFiles();
        RecordProperties();
    }

    // Write the current batches to a new data file. Called when the batches get too big and when finishing.
    internal void WriteBatchFile()
    {
        FileStream packetFileStream = null;
        CompressionStream compressedStream = null;
        ResXResourceWriter resXResourceWriter = null;
        ResourceWriter resourceWriter = null;
        if (_batchList.Count == 0)
        {
            return; //empty
        }
        if (_dataFileList.Count == 0)
        {
            _packagerEngine.SetStoreIndex(_packagerEngine.FileNumber + 1);
        }
        try
        {
            string packetFileName;
            //Create the packet file for the packet batch. 
            if (_packagerEngine.UsesCompression || _packagerEngine.OutputType == OutputType.Executable)
            {
                if (_packagerEngine.OutputType == OutputType.Executable)
                {
                    packetFileName = _packagerEngine.CreateTempFile();
                }
                else
                {
                    string baseFileName = PackagerEngine.GetPackagePrefix(_packagerEngine.OutputType);
                    //Output "1.resources", "2.resources", etc after the prefix
                    packetFileName = baseFileName + Convert.ToString(_dataFileList.Count + 1) + ".resources";
                }
                _dataFileList.Add(packetFileName);
                if (_packagerEngine.UsesCompression)
                {
                    packetFileStream = new FileStream(Path.Combine(_packagerEngine.GetOutputFolder(), packetFileName), FileMode.Create);
                    compressedStream = new CompressionStream(packetFileStream, true, 262144);
                    compressedStream.CompressionLevel = CompressionLevel.Best;
                    resourceWriter = new ResourceWriter(compressedStream);
                }
                else
                {
                    resourceWriter = new ResourceWriter(Path.Combine(_packagerEngine.GetOutputFolder(), packetFileName));
                }
                resourceWriter.AddResource("BatchCount", Convert.ToString(_batchList.Count));
                for (int filePacketCounter = _batchList.Count, index = 0; index < filePacketCounter; index++)
                {
                    string batchString = (string)_batchList[index];
                    string batchPacketName = "Batch" + Convert.ToString(index + 1);
                    resourceWriter.AddResource(batchPacketName, batchString);
                }
                resourceWriter.Generate();
                resourceWriter.Close();
            }
            else if (_packagerEngine.OutputType == OutputType.Project)
            {
                // prefix to avoid namespace errors (resource names must not start with a number)
                string baseFileName = PackagerEngine.GetPackagePrefix(_packagerEngine.OutputType);
                packetFileName = baseFileName + Convert.ToString(_dataFileList.Count + 1) + ".resx";
                _dataFileList.Add(packetFileName);
                resXResourceWriter = new ResXResourceWriter(Path.Combine(_packagerEngine.GetOutputFolder(), packetFileName));
                resXResourceWriter.AddResource("BatchCount", Convert.ToString(_batchList.Count));
                for (int filePacketCounter = _batchList.Count, index = 0; index < filePacketCounter; index++)
                {
                    string batchString = (string)_batchList[index];
                    string batchPacketName = "Batch" + Convert.ToString(index + 1);
                    resXResourceWriter.AddResource(batchPacketName, batchString);
                }
                resXResourceWriter.Generate();
            }
            else
            {
                throw new PackagerException(TextResources.GetText(RESOURCES.EXCEPTION_OUTPUT_TYPE_NOT_RECOGNIZED));
            }
        }
        catch (Exception exception)
        {
            ExceptionLogger.Log(exception);
            MessageBox.Show(exception.Message + "\r\n" + exception.GetType() + "\r\n" + exception.StackTrace);
            throw new PackagerException(TextResources.GetText(RESOURCES.EXCEPTION_ERROR_WHILE_CREATING_PROPERTIES), exception);
        }
        finally
        {
            if (resXResourceWriter != null)
            {
                try
                {
                    resXResourceWriter.Close();
                }
                catch (Exception)
                {
                    //dont do anything if the file is still open, need to do this so we can return the proper error to the user later
                }
            }

            if (resourceWriter != null)
            {
                try
                {
                    resourceWriter.Close();
                    ((IDisposable)resourceWriter).Dispose();
                }
                catch (Exception)
                {
                    //dont do anything if the file is still open, need to do this so we can return the proper error to the user later
                }
            }

            if (compressedStream != null)
            {
                try
                {
                    compressedStream.Close();
                }
                catch (Exception)
                {
                    //dont do anything if the file is still open, need to do this so we can return the proper error to the user later
                }
            }

            if (packetFileStream != null)
            {
                try
                {
                    packetFileStream.Close();
                }
                catch (Exception)
                {
                    //dont do anything if the file is still open, need to do this so we can return the proper error to the user later
                }
            }
        }

        //Limit the number of resource files that can be included in the assembly dlls
        if ((_packagerEngine.UsesCompression && _dataFileList.Count > 50)
            || (_packagerEngine.UsesCompression == false && _dataFileList.Count > 50))
        {
            FlushFiles();
        }

        //Clear the current packet list
        _batchList = new ArrayList();
        _batchLengths = 0;
    }

    // Flush any data files by creating a summary file and handing the filenames on
    // Done when we get more than 50 data files, and at the end.
    void FlushFiles()
    {
        if (_dataFileList.Count == 0)
        {
            return;
        }
        CreateSummaryDataFile();
        _packagerEngine.RegisterFiles(_dataFileList);

        // safe to clear this to empty as we have flushed the filenames to the containing script files
        _dataFileList = new ArrayList();
        _batchTotalBatchCount += _currentFileBatchCount;
        _currentFileBatchCount = 0;
    }

    void CreateSummaryDataFile()
    {
        ResXResourceWriter resXResourceWriter = null;
        ResourceWriter resourceWriter = null;

        try
        {
            string packetFileName;
            if (_packagerEngine.OutputType == OutputType.Executable)
            {
                packetFileName = _packagerEngine.CreateTempFile();
                _dataFileList.Add(packetFileName);
                resourceWriter = new ResourceWriter(Path.Combine(_packagerEngine.GetOutputFolder(), packetFileName));
                resourceWriter.AddResource("FileCount", Convert.ToString(_dataFileList.Count - 1));
                resourceWriter.AddResource("BatchCount", Convert.ToString(_currentFileBatchCount));
                resourceWriter.Generate();
            }
            else if (_packagerEngine.OutputType == OutputType.Project)
            {
                // prefix to avoid namespace errors (resource names must not start with a number)
                string baseFileName = PackagerEngine.GetPackagePrefix(_packagerEngine.OutputType);
                packetFileName = baseFileName + "Summary.resx";
                _dataFileList.Add(packetFileName);
                resXResourceWriter = new ResXResourceWriter(Path.Combine(_packagerEngine.GetOutputFolder(), packetFileName));
                resXResourceWriter.AddResource("FileCount", Convert.ToString(_dataFileList.Count - 1));
                resXResourceWriter.AddResource("BatchCount", Convert.ToString(_currentFileBatchCount));
                resXResourceWriter.Generate();
            }
            else
            {
                throw new PackagerException(TextResources.GetText(RESOURCES.EXCEPTION_OUTPUT_TYPE_NOT_RECOGNIZED));
            }
        }
        catch (Exception exception)
        {
            throw new PackagerException(TextResources.GetText(RESOURCES.EXCEPTION_ERROR_WHILE_CREATING_PROPERTIES), exception);
        }
        finally
        {
            if (resXResourceWriter != null)
            {
                resXResourceWriter.Close();
            }

            if (resourceWriter != null)
            {
                resourceWriter.Close();
            }
        }
    }

    void RecordProperties()
    {
        _fileCount = _packagerEngine.FileNumber;
        _packagerEngine.AddProperty("PACKAGE_EXE_DLL_COUNT", Convert.ToString(_fileCount));
        _packagerEngine.AddProperty("PACKAGE_BATCH_COUNT", Convert.ToString(_batchTotalBatchCount));
    }
}
