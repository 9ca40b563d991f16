using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.IO.Compression;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// Serves extent data, either from the cache, or by reading from disk.
    /// </summary>
    sealed internal class ExtentProvider : IDisposable
    {
        const int READ_AHEAD_THREADS = 2;
        private readonly CacheManager<Extent, byte[]> m_Cache;

        //indexed by (deviceNumber, extentIndex)
        // there is also a single dictionary indexed by -1 which maps from extentIndex directly to Extent objects as though all devices used sequential extents ( we use that for read ahead )
        private Dictionary<int, Dictionary<int, Extent>> m_ExtentLists;

        //extents at and beyond this offset haven't been enumerated yet
        private long m_NextPositionToMap;

        private int m_NextGlobalExtentIndex;

        private int[] m_NextDeviceExtentIndices;

        //indexed by deviceNumber
        //the most extent of a device which has been mapped
        private int[] m_LastMappedExtents;

        //guards the above array (it's poorly partitioned)
        private readonly object m_LastMappedLock = new object();

        //indexed by deviceNumber
        //the position of the byte immediately after the last mapped extent (the end of the file, if the entire file was mapped)
        private long[] m_LastMappedPositions;

        //indexed by deviceNumber
        //pointer to a buffer that shouldn't be discarded until next time the device is asked for a new particular extent
        private byte[][] m_CurrentlyUsedBuffers;

        private Dictionary<int, bool> m_deviceNullsHit = new Dictionary<int, bool>();

        private readonly LeakyStack<Extent> m_ReadAheadQueue;


        // wraps the following three data structures and ensures that the buffer is in exactly one on exit
        // (can only throw due to programmer error)
        private LeakyStack<byte[]> m_Available = new LeakyStack<byte[]>(10);//buffers which are ready to be used for IO
        private LeakyStack<byte[]> m_InUseForIO = new LeakyStack<byte[]>(int.MaxValue);//buffers which are being used for IO, but which aren't in the cache
        private LeakyStack<byte[]> m_InCache = new LeakyStack<byte[]>(int.MaxValue);//buffers which are in the cache, and are not being used for IO
        private LeakyStack<byte[]> m_InCacheAndIO = new LeakyStack<byte[]>(int.MaxValue);//buffers which are in the cache and are also being used for IO

        private readonly Stream m_Stream;

        //needed by the read ahead threads, who need their own stream
        private readonly string m_FileName;

        private readonly ExtentReader[] m_Readers;

        private readonly SqbHeaderInternal m_Header;

        private readonly Thread[] m_ReadAheadThreads;

        //we can't be damn sure we're not going to crash in here
        [SmartAssemblyAttributes.DoNotCaptureVariables]
        public ExtentProvider(string fileName, string password)
        {
            m_Cache = new CacheManager<Extent, byte[]>(5, new CacheManager<Extent, byte[]>.EvictionNotification(CacheEvictionHandler), new CacheManager<Extent, byte[]>.RetrievedNotification(StartIOFromCache));
            m_ReadAheadQueue = new LeakyStack<Extent>(READ_AHEAD_THREADS);
            m_Stream = new ResilientFileStream(fileName);
            m_FileName = fileName;

            byte[] headerBytes = new byte[HeaderFactory.MaxHeaderLength];
            int total = 0, length;
            do
            {
                if (total >= HeaderFactory.MaxHeaderLength)
                {
                    break;
                }
                length = m_Stream.Read(headerBytes, total, (int)(HeaderFactory.MaxHeaderLength - total));
                total += length;
            } while (length > 0);

            //check encryption and compression level, determine version, and instantiate header object
            m_Header = HeaderFactory.GetHeader(headerBytes, password);

            if (m_Header == null)
            {
                m_Stream.Dispose();
                throw new PasswordProtectedException(SqbStrings.Error_WrongPassword);
            }

            m_NextPositionToMap = 0;
            m_NextGlobalExtentIndex =0;
            m_NextDeviceExtentIndices = new int[m_Header.VDIDeviceCount];

            MapExtents();

            m_Readers = new ExtentReader[m_Header.VDIDeviceCount];
            m_CurrentlyUsedBuffers = new byte[m_Header.VDIDeviceCount][];
            try
            {
                for (int i = 0; i < m_Readers.Length; i++)
                {
                    m_Readers[i] = new ExtentReader(fileName, m_Header);
                }
            }
            catch
            {
                m_Stream.Dispose();
                throw;
            }

            m_ReadAheadThreads = new Thread[READ_AHEAD_THREADS];
            for (int i = 0; i < READ_AHEAD_THREADS; i++)
            {
                Thread thread = new Thread(new ParameterizedThreadStart(ReadAheadTask));
                m_ReadAheadThreads[i] = thread;
                thread.Name = String.Format("SqbReaderReadAhead-{0}", i);
                thread.IsBackground = true;
                thread.Start(fileName);
            }
        }

        /// <summary>
        /// Returns buffer containing the extent containing position of (position) in device (deviceNumber)
        /// in extent (out extent): the extent that that buffer corresponds to
        /// </summary>
        /// <param name="position"></param>
        /// <param name="deviceNumber"></param>
        /// <param name="extent"></param>
        /// <returns></returns>
        public byte[] GetExtentForPosition(long position, int deviceNumber, out Extent extent)
        {
            if (m_CurrentlyUsedBuffers[deviceNumber] != null)
            {
                FreeBuffer(m_CurrentlyUsedBuffers[deviceNumber]);
            }

            Dictionary<int, Extent> extents = m_ExtentLists[deviceNumber];

            long lastMappedPosition;
            int lastMapped;
            lock (m_LastMappedLock)
            {
                lastMappedPosition = m_LastMappedPositions[deviceNumber];
                lastMapped = m_LastMappedExtents[deviceNumber];
            }

            if (position >= lastMappedPosition)
            {
                //don't have to look in the cache, it cant be there since the position is off the end
                byte[] buffer = GetBuffer();

                extent = null;

                Extent read = null;
                MapNextExtent(deviceNumber);
                while (read == null && lastMapped+1 < TotalExtents)
                {
                    MapNextExtent(deviceNumber);

                    int candidate = lastMapped + 1;
                    while (candidate < TotalExtents && !extents.ContainsKey(candidate))
                    {
                        candidate++;
                    }
                    //candidate is either an extent of this device, of TotalExtents
                    if (candidate >= TotalExtents)
                    {
                        break;
                    }

                    extent = extents[candidate];

                    ExtentReader someReader = m_Readers[deviceNumber];
                    lock (someReader)
                    {
                        m_Readers[deviceNumber].ReadExtent(extent, buffer);
                    }

                    if (m_LastMappedExtents[extent.deviceNumber] < 0)
                    {
                        extent.exposedStart = 0;
                    }
                    else
                    {
                        Extent lastExtent = extents[lastMapped];
                        extent.exposedStart = lastExtent.exposedStart + lastExtent.exposedLength;
                    }

                    lastMapped = extent.globalExtentIndex;
                    lastMappedPosition = extent.exposedStart + extent.exposedLength;

                    lock (m_LastMappedLock)
                    {
                        if (m_LastMappedExtents[extent.deviceNumber] < lastMapped)
                        {
                            m_LastMappedExtents[extent.deviceNumber] = lastMapped;
                        }

                        if (m_LastMappedPositions[extent.deviceNumber] < lastMappedPosition)
                        {
                            m_LastMappedPositions[extent.deviceNumber] = lastMappedPosition;
                        }
                    }

                    //end of file - device aborted early
                    if (extent.exposedLength == 0)
                    {
                        m_CurrentlyUsedBuffers[deviceNumber] = null;
                        FreeBuffer(buffer);
                        return null;
                    }

                    if (extent.deviceNumber == deviceNumber)
                    {
                        if (extent.IsContained(position))
                        {
                            read = extent;
                        }
                    }
                }

                if (read == null)
                {
                    m_CurrentlyUsedBuffers[deviceNumber] = null;
                    FreeBuffer(buffer);
                    return null;
                }
                else
                {
                    if (m_Cache.BeginWork(read, true, true))
                    {
                        CacheBuffer(buffer);
                        m_Cache.EndWork(read, buffer);
                    }
                }

                int requestExtent = lastMapped + 1;
                while (requestExtent < TotalExtents && !extents.ContainsKey(requestExtent))
                {
                    requestExtent++;
                }

                if (extents.ContainsKey(requestExtent))
                {
                    RequestReadAhead(extents[requestExtent]);
                }

                m_CurrentlyUsedBuffers[deviceNumber] = buffer;
                return buffer;
            }

            int loBound = 0;
            while (loBound < lastMapped && !extents.ContainsKey(loBound))
            {
                loBound++;
            }
            int hiBound = lastMapped;

            int readAhead = -1;

            Extent found = null;
            while (found == null && loBound <= hiBound)
            {
                int candidate = loBound + ((hiBound - loBound) / 2);
                while (candidate >= loBound && !extents.ContainsKey(candidate))
                {
                    candidate--;
                }

                Extent e = extents[candidate];

                if (!e.Mapped)
                {
                    hiBound = candidate;
                    continue;
                }

                if (e.exposedStart <= position)
                {
                    if (e.IsContained(position))
                    {
                        //candidate contains position
                        found = e;

                        if (candidate < TotalExtents - 1)
                        {
                            readAhead = candidate + 1;
                            while (readAhead < TotalExtents && !extents.ContainsKey(readAhead))
                            {
                                readAhead++;
                            }
                        }
                    }
                    else
                    {
                        loBound = candidate + 1;
                        while (loBound < hiBound && !extents.ContainsKey(loBound))
                        {
                            loBound++;
                        }
                    }
                }
                else
                {
                    hiBound = candidate;
                }
            }

            if (found == null)
            {
                extent = null;
                m_CurrentlyUsedBuffers[deviceNumber] = null;
                return null;
            }

            byte[] buff = m_Cache.GetOrBeginWork(found);
            if (buff == null)
            {
                buff = GetBuffer();
                ExtentReader someReader = m_Readers[deviceNumber];
                lock (someReader)
                {
                    m_Readers[deviceNumber].ReadExtent(found, buff);
                }
                CacheBuffer(buff);
                m_Cache.EndWork(found, buff);
            }

            if (readAhead >= 0 && extents.ContainsKey(readAhead))
            {
                RequestReadAhead(extents[readAhead]);
            }

            extent = found;
            m_CurrentlyUsedBuffers[deviceNumber] = buff;
            return buff;
        }

        private int TotalExtents
        {
            get
            {
                return m_ExtentLists[-1].Count;
            }
        }

        private void RequestReadAhead(Extent extent)
        {
            m_ReadAheadQueue.Push(extent);
        }

        private void ReadAheadTask(object param)
        {
            Extent toRead = null;
            try
            {
                using(ExtentReader reader = new ExtentReader(param as string, m_Header))
                {
                    while (true)
                    {
                    toRead = m_ReadAheadQueue.Pop();
                    if (toRead == null)
                        break;

                    if (m_Cache.BeginWork(toRead, true, true))
                    {
                        byte[] buffer = GetBuffer();

                        reader.ReadExtent(toRead, buffer);
                        if (toRead.exposedStart < 0)
                        {
                            MapNextExtent(toRead.deviceNumber);
                            Dictionary<int, Extent> extents = m_ExtentLists[toRead.deviceNumber];
                            int candidate = toRead.globalExtentIndex - 1;
                            while (candidate >= 0 && !extents.ContainsKey(candidate))
                            {
                                candidate--;
                            }

                            if (candidate < 0)
                            {
                                toRead.exposedStart = 0;
                            }
                            else
                            {
                                if (extents[candidate].exposedStart < 0)
                                {
                                    throw new Exception("Uninitialised extent previous to read-ahead");
                                }

                                toRead.exposedStart = extents[candidate].exposedStart + extents[candidate].exposedLength;
                            }

                            lock (m_LastMappedLock)
                            {
                                if (m_LastMappedExtents[toRead.deviceNumber] < toRead.globalExtentIndex)
                                {
                                    m_LastMappedExtents[toRead.deviceNumber] = toRead.globalExtentIndex;
                                }

                                if (m_LastMappedPositions[toRead.deviceNumber] < toRead.exposedStart + toRead.exposedLength)
                                {
                                    m_LastMappedPositions[toRead.deviceNumber] = toRead.exposedStart + toRead.exposedLength;
                                }
                            }
                        }

                        Extent v = toRead;
                        toRead = null;

                        CacheBuffer(buffer);
                        FreeBuffer(buffer);

                        m_Cache.EndWork(v, buffer);
                    }
                    }
                }
            }
            catch (Exception)
            {
                if (toRead != null)
                {
                    m_Cache.AbortedWork(toRead);
                }
            }
        }

        private void CacheEvictionHandler(Extent extent, byte[] data)
        {
            if (m_InCacheAndIO.Remove(data))
            {
                m_InUseForIO.Push(data);
            }
            else
            {
                if (m_InCache.Remove(data))
                {
                    m_Available.Push(data);
                }
            }
        }

        private byte[] GetBuffer()
        {
            byte[] data = m_Available.TryPop();
            if (data == null)
            {
                data = new byte[1024 * 1024];
            }
            m_InUseForIO.Push(data);

            return data;
        }

        private void StartIOFromCache(Extent extent, byte[] buffer)
        {
            if (m_InCache.Remove(buffer))
            {
                m_InCacheAndIO.Push(buffer);
            }
            else
            {
                throw new SqbReaderException("StartIOFromCache called in unexpected state");
            }
        }

        private void CacheBuffer(byte[] buffer)
        {
            if (m_InUseForIO.Remove(buffer))
            {
                m_InCacheAndIO.Push(buffer);
            }
            else
            {
                throw new SqbReaderException("CacheBuffer called in unexpected state");
            }
        }

        private void FreeBuffer(byte[] buffer)
        {
            bool success = false;
            int tries = 0;
            while (!success && tries++ < 100)
            {
                if (m_InCacheAndIO.Remove(buffer))
                {
                    m_InCache.Push(buffer);
                    success = true;
                    continue;
                }

                if (m_InUseForIO.Remove(buffer))
                {
                    m_Available.Push(buffer);
                    success = true;
                    continue;
                }

                if (m_InCache.Contains(buffer))
                {
                    throw new SqbReaderException("FreeBuffer() called in unexpected state");
                }
            }

            if (tries > 100)
            {
                throw new SqbReaderException("FreeBuffer() got caught by limit");
            }
        }

        private void MapNextExtent(int deviceID)
        {
            if (m_NextPositionToMap < 0)
            {
                return;
            }

            //only one thread can search for the next extent for a device at once
            //(there's only one stream abstraction used to seek back and forth)
            lock (this)
            {
                //something could have filled in m_NextPositionToMap between the earlier if's return and the thread get the lock
                if (m_NextPositionToMap < 0)
                {
                    return;
                }

                Stream stream = m_Stream;
                byte[] lengthBytes = new byte[4];

                while (stream.Seek(m_NextPositionToMap, SeekOrigin.Begin) == m_NextPositionToMap)
                {
                    byte deviceIDByte;

                    //v6 multithreaded single files store the device id before the length
                    bool weContainDevices = m_Header.IsMultiThreadSingleFile && m_Header.VDIDeviceCount > 1;
                    if (weContainDevices)
                    {
                        deviceIDByte = (byte)stream.ReadByte();
                    }
                    else
                    {
                        deviceIDByte = 0;
                    }

                    if (stream.Read(lengthBytes, 0, 4) < 4)
                    {
                        return;
                    }

                    int length = BitConverter.ToInt32(lengthBytes, 0);

                    if(m_deviceNullsHit.ContainsKey(deviceIDByte))
                    {
                        throw new SqbReaderException("Read from Device " + deviceIDByte + " which had already finished");
                    }

                    if (m_Header.IsV6File)
                    {
                        //padding blocks
                        if (deviceIDByte == 0xff || length == -1)
                        {
                            int paddingLength;
                            if (weContainDevices)
                            {
                                paddingLength = length;
                            }
                            else
                            {
                                if (stream.Read(lengthBytes, 0, 4) < 4)
                                {
                                    throw new SqbReaderException("Failed to read size of vdi padding block (end of stream)");
                                }
                                paddingLength = BitConverter.ToInt32(lengthBytes, 0);
                            }

                            m_NextPositionToMap = stream.Position + paddingLength;
                            continue;
                        }
                    }

                    if (deviceIDByte >= m_NextDeviceExtentIndices.Length || !m_ExtentLists.ContainsKey(deviceIDByte))
                    {
                        throw new SqbReaderException("Read extent for unknown device " + deviceIDByte);
                    }

                    // read a sequential nothing
                    if (length <= 0)
                    {
                        //in multithreaded V6 files each device ends separately, so keep going until all have ended
                        if (m_Header.IsV6File & weContainDevices)
                        {
                            m_deviceNullsHit[deviceIDByte] = true;

                            if (m_deviceNullsHit.Count == m_Header.VDIDeviceCount)
                            {
                                m_NextPositionToMap = -1;
                                return;
                            }
                            else
                            {
                                m_NextPositionToMap = m_Stream.Position;

                                //skip the RGLZ garbage 4 bytes
                                if (m_Header.CompressionLevel == 1)
                                {
                                    m_NextPositionToMap = m_NextPositionToMap + 4;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            m_NextPositionToMap = -1;
                            return;
                        }
                    }

                    if (m_Header.CompressionLevel == 1)
                    {
                        length += 4;//for some reason RGLZ compressed stripes have an extra 4 bytes
                    }

                    Extent e = new Extent(-1//we don't know the true exposed start at this stage
                        ,stream.Position - 4//the size section is 4 bytes long
                        ,-1//-1 means "no idea"
                        ,length + 4//include the number of bytes in the header of the stripe
                        ,deviceIDByte);
                    e.globalExtentIndex = m_NextGlobalExtentIndex++;
                    e.deviceExtentIndex = m_NextDeviceExtentIndices[deviceIDByte]++;
                    //this is added regardless of whether it matches our selected device or not
                    m_ExtentLists[-1/*our global extent index/exposed extents*/].Add(e.globalExtentIndex, e);
                    m_ExtentLists[deviceIDByte].Add(e.globalExtentIndex, e);

                    m_NextPositionToMap = stream.Position + length;

                    if (e.deviceNumber == deviceID)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Seek to start of VDI data in the file
        /// </summary>
        /// <returns>The current position of the stream</returns>
        private long SeekToVDISection()
        {
            long position = 0;

            if (m_Header.IsV6File)
            {
                byte[] bytes = new byte[20];
                int type = 0;
                long jumpLength = m_Header.HeaderLength;
                do
                {
                    position += jumpLength;
                    m_Stream.Seek(position, SeekOrigin.Begin);
                    if (m_Stream.Read(bytes, 0, 20) != 20)
                    {
                        throw new EndOfStreamException("Failed to read 20 byte block header");
                    }

                    type = BitConverter.ToInt32(bytes, 0);
                    jumpLength = BitConverter.ToInt64(bytes, 4);
                } while (type != 1);
                position += 20;
            }
            else
            {
                position += m_Header.HeaderLength;
                m_Stream.Seek(position, SeekOrigin.Begin);
            }

            return position;
        }

        private void MapExtents()
        {
            //partition the list of extents by device ID
            Dictionary<int, List<Extent>> extentListsByDeviceID = new Dictionary<int, List<Extent>>();

            Dictionary<int, int> lastMappedThisDevice = new Dictionary<int, int>();

            m_NextPositionToMap = SeekToVDISection();

            //pre v6, device id is always 0
            //v6, for multithreaded, device id depends
            if (m_Header.IsMultiThreadSingleFile && m_Header.VDIDeviceCount > 1)
            {
                for (int i = 0; i < m_Header.VDIDeviceCount; i++)
                {
                    extentListsByDeviceID.Add(i, new List<Extent>());
                    lastMappedThisDevice.Add(i, -1);
                }
            }
            else
            {
                extentListsByDeviceID.Add(0/*old format supports only one device*/, new List<Extent>());
                lastMappedThisDevice.Add(0/*old format supports only one device*/, -1);
            }

            m_ExtentLists = new Dictionary<int, Dictionary<int, Extent>>((int)m_Header.VDIDeviceCount);
            Dictionary<int, Extent> globalExtents = new Dictionary<int,Extent>(extentListsByDeviceID.Count);
            foreach (KeyValuePair<int, List<Extent>> pair in extentListsByDeviceID)
            {
                Dictionary<int, Extent> extentList = new Dictionary<int, Extent>(pair.Value.Count);
                m_ExtentLists.Add(pair.Key/*device number*/, extentList);
            }
            //where we will hook in our sequential extents
            m_ExtentLists.Add(-1, globalExtents);

            m_LastMappedPositions = new long[m_ExtentLists.Count];
            m_LastMappedExtents = new int[m_ExtentLists.Count];
            for(int i=0; i<m_ExtentLists.Count; i++)
            {
                m_LastMappedExtents[i]=-1;
                m_LastMappedPositions[i]=-1;
            }
        }

        public long GetLength(int deviceNumber)
        {
            return m_Header.Size / m_Header.VDIDeviceCount;
        }

        /// <summary>
        /// The SQB header.
        /// </summary>
        public SqbHeaderInternal Header { get { return m_Header; } }

        #region IDisposable Members

        public void Dispose()
        {
            // A null request ends each read-ahead thread, which closes its reader.
            for (int i = 0; i < READ_AHEAD_THREADS; i++)
            {
                m_ReadAheadQueue.Push(null);
            }

            foreach (ExtentReader eR in m_Readers)
            {
                if (eR != null)
                {
                    eR.Dispose();
                }
            }

            m_Stream.Close();
            m_Stream.Dispose();
        }

        #endregion
    }
}
