using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;
using ZalriLio.Memory.Engine;

namespace Backend.Tests.MemoryMapper
{
    /// <summary>
    /// The memory tool's engine (018_Engine, joined to the tool by MemoryEngine): page-table
    /// layouts, heap and eeheap output parsing, address arithmetic and map labelling, on data the
    /// tests make; attaching goes as far as this machine allows.
    /// </summary>
    public class MemoryEngineTests
    {
        private static readonly string Dashes = new string('-', 38);

        [Fact]
        public void PageTableEntriesAreReadPerLayout()
        {
            TestMemoryConfiguration config = new TestMemoryConfiguration();
            PagingLayout plain = new PagingLayout(config);
            Assert.Equal(4, plain.EntrySize);
            Assert.Equal(1024, plain.EntriesPerPage);
            Assert.Equal(512, new PagingLayout(new TestMemoryConfiguration { IsPaeMode = true }).EntriesPerPage);

            PageBuffer page = new PageBuffer();
            page.Set_Size(4096);
            IntPtr bytes = page.LockBuffer();
            Marshal.WriteInt32(bytes, 0, 0x00000021);   // valid, writeable (uniprocessor bit), user
            Marshal.WriteInt32(bytes, 4, 0x00000000);   // empty
            Marshal.WriteInt32(bytes, 8, 0x00001000);   // in the page file
            Marshal.WriteInt32(bytes, 12, 0x00000800);  // in transition
            page.UnlockBuffer(bytes);

            IPageEntryCollection entries = new PageEntryView(page, MemoryAddress.FromUInt32(0x00400000), config).Entries;
            Assert.Equal(1024, entries.Count);
            PageTableEntry first = (PageTableEntry)entries[0];
            Assert.True(first.IsValid && first.IsWriteable && first.IsUser);
            Assert.Equal(PageTableEntry.PageState.Empty, ((PageTableEntry)entries[1]).State);
            Assert.Equal(PageTableEntry.PageState.PagedOut, ((PageTableEntry)entries[2]).State);
            Assert.Equal(PageTableEntry.PageState.Transition, ((PageTableEntry)entries[3]).State);
            Assert.Equal(MemoryAddress.FromUInt32(0x00403000), entries[3].VirtualAddress);

            PaePageEntry pae = new PaePageEntry(0x8000000000000001UL, MemoryAddress.FromInt32(0), config);
            Assert.True(pae.IsValid && !pae.IsExecutable);
            // The frame's bits above 32 come from the high part, in place.
            Assert.Equal(0x112345000UL, AddressValue.ToUInt64(new PaePageEntry(0x0000000112345001UL, MemoryAddress.FromInt32(0), config).PhysicalAddress));
        }

        [Fact]
        public void AddressArithmeticAlignsAndMeasures()
        {
            TestMemoryConfiguration config = new TestMemoryConfiguration();
            MemoryAddress address = MemoryAddress.FromUInt32(0x12345);
            Assert.Equal(MemoryAddress.FromUInt32(0x12000), address.AlignDown(config));
            Assert.Equal(MemoryAddress.FromUInt32(0x13000), address.AlignUp(config));
            Assert.Equal(MemoryAddress.FromUInt32(0x10FF), MemoryAddress.FromUInt32(0x1000).GetEndAddress(0x100));
            Assert.Equal(-0x2000L, MemoryAddress.Difference(MemoryAddress.FromUInt32(0x1000), MemoryAddress.FromUInt32(0x3000)));
            Assert.True(MemoryAddress.IsLessThan(MemoryAddress.FromUInt32(0x1000), MemoryAddress.FromUInt32(0xC0000000)));
            Assert.Equal(8192L, PageMath.AlignToPageSize(5000, config));
            Assert.Throws<ArgumentException>(() => address.GetEndAddress(-1));
        }

        [Fact]
        public void ProcessHeapOutputGivesHeapsAndRanges()
        {
            ScriptedDebugger debugger = new ScriptedDebugger();
            debugger.Answer("!heap -s",
                "Heap Hndl 00150000\n" +
                "    0x00150000 : Seg 0x00150000 - 0x00250000\n" +
                "    Reserved Memory\n" +
                "    01 Uncommitted range : 0x00200000 - 0x00250000\n" +
                "    01 Commited range : 0x00150000 - 0x00200000\n" +
                "    01 Uncommitted range : 0x00300000 - 0x00310000\n" +
                "Heap Hndl 00250000\n" +
                "    0x00250000 : Seg 0x00250000 - 0x00260000\n");

            List<List<IHeapBlock>> heaps = new List<List<IHeapBlock>>();
            foreach (IHeapDescriptor heap in debugger.GetProcessHeapMemoryUsage(true))
            {
                List<IHeapBlock> blocks = new List<IHeapBlock>();
                foreach (IHeapBlock block in heap.Entries)
                    blocks.Add(block);
                heaps.Add(blocks);
            }

            Assert.Equal(2, heaps.Count);
            // The segment, then the uncommitted range seen while Reserved Memory was armed; the
            // range after the committed line is not taken.
            Assert.Equal(2, heaps[0].Count);
            Assert.Equal(0x100000L, heaps[0][0].Extent);
            Assert.True(heaps[0][0].IsFree);
            Assert.Equal(MemoryAddress.FromUInt32(0x00200000), heaps[0][1].BaseAddress);
            Assert.Equal(0x50000L, heaps[0][1].Extent);
            Assert.False(heaps[0][1].IsFree);
            Assert.Single(heaps[1]);
        }

        [Fact]
        public void EeheapOutputGivesGcLargeObjectAndLoaderSegments()
        {
            IClrMemoryUsage usage = ClrDebugger().GetCLRMemoryUsage();

            Assert.Equal(1, usage.GarbageCollectedHeap.Count);
            Assert.Equal(MemoryAddress.FromUInt32(0x02e20000), usage.GarbageCollectedHeap[0].BaseAddress);
            Assert.Equal(0xff1a4L, usage.GarbageCollectedHeap[0].Extent);
            Assert.Equal(1, usage.LargeObjectHeap.Count);
            Assert.Equal(0x4010L, usage.LargeObjectHeap.Extent);

            // The heap before any module header counts only toward the total; the module's two
            // heaps are recorded with their own base and decimal byte count.
            Assert.Equal(2, usage.LoaderHeap.Count);
            Assert.Equal(MemoryAddress.FromUInt32(0x00170000), usage.LoaderHeap[0].BaseAddress);
            Assert.Equal(8192L, usage.LoaderHeap[0].Extent);
            Assert.Equal("0015A000", usage.LoaderHeap[0].Domain);
            Assert.Equal("00AB1234", usage.LoaderHeap[1].Heap);

            // Segment rows whose size has no "Size:" label are read as well.
            ScriptedDebugger unlabelled = ClrDebugger();
            unlabelled.Answer("!eeheap -gc",
                "segment    begin allocated     size\n" +
                "02e20000 02e22e4c  02f21ff0 0x000ff1a4(1044388)\n" +
                "Large object heap starts at 0x03e21000\n" +
                "segment    begin allocated     size\n" +
                "03e20000 03e21000  03e25010 0x4010(16400)\n");
            usage = unlabelled.GetCLRMemoryUsage();
            Assert.Equal(0xff1a4L, usage.GarbageCollectedHeap.Extent);
            Assert.Equal(0x4010L, usage.LargeObjectHeap.Extent);
        }

        [Fact]
        public void ClrHeapsAreLabelledOnTheMap()
        {
            MemoryRegionList map = new MemoryRegionList();
            MemoryRegion whole = new MemoryRegion();
            whole.Set_BaseAddress(MemoryAddress.FromUInt32(0x00100000));
            whole.Set_Extent(0x03F00000);
            whole.Set_IsReadable(true);
            map.Add(whole);

            ClrHeapDecorator decorator = new ClrHeapDecorator(ClrDebugger());
            Assert.True(decorator.Decorate(map));

            // Each of the four heap segments cut its region out; the map still has no gap.
            map.VerifyContiguous(MemoryAddress.FromUInt32(0x00100000), 0x03F00000);
            Assert.Equal(9, map.Count);
            MemoryRegionCollection regions = new MemoryRegionCollection(map);
            MemoryRegionInfo segment = regions[5];
            Assert.Equal(MemoryAddress.FromUInt32(0x02e20000), segment.BaseAddress);
            Assert.Equal(0xff1a4L, segment.Extent);
            Assert.Equal("GC Heap", segment.DisplayName);
            Assert.Equal("GCHeapSegment heap", segment.Description);
            Assert.Equal(ContentSubType.DotNetCLRGCHeap, segment.ContentSubType);
            Assert.True(segment.IsReadable);
            Assert.Equal("LOH", regions[7].DisplayName);
            // A domain id that is not a decimal number is named as "<id> AppDomain".
            Assert.Equal("0015A000 AppDomain, 00AB1234 heap", regions[1].Description);
            Assert.Equal(ContentSubType.DotNetCLRLoaderHeap, regions[3].ContentSubType);
            // A range no region holds is refused.
            Assert.Throws<RegionSplitException>(() => map.Split(MemoryAddress.FromUInt32(0x05000000), 0x1000));
        }

        [Fact]
        public void AHeapBlockIsTalliedOnEveryPageItTouches()
        {
            MemoryRegionList map = new MemoryRegionList();
            MemoryRegion whole = new MemoryRegion();
            whole.Set_BaseAddress(MemoryAddress.FromUInt32(0x00100000));
            whole.Set_Extent(0x00100000);
            whole.Set_IsReadable(true);
            map.Add(whole);
            ScriptedDebugger debugger = new ScriptedDebugger();
            // One page long, starting half a page in: it runs onto the next page.
            debugger.Answer("!heap -s", "Heap Hndl 00150000\n    0x00150800 : Seg 0x00150800 - 0x00151800\n");

            HeapRegionDecorator decorator = new HeapRegionDecorator(debugger);
            Assert.True(decorator.Attach(1));
            Assert.True(decorator.Decorate(map));

            MemoryRegionInfo heap = new MemoryRegionCollection(map)[1];
            Assert.Equal(MemoryAddress.FromUInt32(0x00150000), heap.BaseAddress);
            Assert.Equal(0x2000L, heap.Extent);
            Assert.Equal("Heap 1", heap.DisplayName);
        }

        [Fact]
        public void TheHeapWalkListsTheProcessHeapAsABlock()
        {
            Process sleep = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false });
            try
            {
                // sleep's one heap is its [heap] mapping, there once sleep has started.
                string[] maps;
                while (!(maps = File.ReadAllLines("/proc/" + sleep.Id + "/maps")).Any(l => l.EndsWith("/sleep")) || !maps.Any(l => l.EndsWith("[heap]")))
                    System.Threading.Thread.Sleep(50);
                string line = maps.First(l => l.EndsWith("[heap]"));
                ulong start = Convert.ToUInt64(line.Split(' ')[0].Split('-')[0], 16), end = Convert.ToUInt64(line.Split(' ')[0].Split('-')[1], 16);
                using (HeapSnapshot snapshot = new HeapSnapshot())
                {
                    Assert.True(snapshot.Attach(sleep.Id));
                    IHeapDescriptor heap = snapshot.Cast<IHeapDescriptor>().Single();
                    Assert.True(heap.IsDefault);
                    IHeapBlock block = heap.Entries.Cast<IHeapBlock>().Single();
                    Assert.Equal(MemoryAddress.FromUInt64(start), block.BaseAddress);
                    Assert.Equal((long)(end - start), block.Extent);
                }
            }
            finally
            {
                sleep.Kill();
                sleep.WaitForExit();
            }
        }

        [Fact]
        public void AModuleIsDescribedByItsVersionFields()
        {
            ProcessModule module = Process.GetCurrentProcess().Modules.Cast<ProcessModule>().First(m => m.ModuleName == "Backend.dll");
            FileVersionInfo version = module.FileVersionInfo;
            // The module's own range, with the rest of the address space around it.
            MemoryRegionList map = new MemoryRegionList();
            MemoryAddress start = MemoryAddress.FromUInt64(0x1000), moduleStart = new MemoryAddress(module.BaseAddress);
            foreach (MemoryAddress[] range in new[] { new[] { start, moduleStart }, new[] { moduleStart, moduleStart.Offset(module.ModuleMemorySize) },
                         new[] { moduleStart.Offset(module.ModuleMemorySize), MemoryAddress.FromUInt64(0x800000000000) } })
            {
                MemoryRegion region = new MemoryRegion();
                region.Set_BaseAddress(range[0]);
                region.Set_Extent(MemoryAddress.Difference(range[1], range[0]));
                map.Add(region);
            }

            using (ProcessModuleDecorator decorator = new ProcessModuleDecorator())
            {
                Assert.True(decorator.Attach(Process.GetCurrentProcess().Id));
                decorator.Decorate(map);
            }

            Assert.Equal(string.Join(", ", version.InternalName, version.FileDescription, version.FileVersion, version.ProductName, version.ProductVersion, version.CompanyName),
                new MemoryRegionCollection(map)[1].Description);
        }

        [Fact]
        public void AttachingMapsTheChosenProcessFromItsOwnMapAndRefusesOneThatEnded()
        {
            Process sleep = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false });
            using (MemoryEngine engine = new MemoryEngine())
            {
                try
                {
                    Assert.True(engine.Attach(sleep.Id));
                    Assert.True(engine.VirtualMemory.MapProcessMemory());
                    IMemoryConfiguration config = engine.MemoryConfiguration;
                    MemoryRegionCollection regions = engine.VirtualMemory.MemoryRegions;

                    // The map covers the user address space from bound to bound, and each mapping
                    // of the process shows with its own access.
                    Assert.Equal(config.UserAddressSpaceLowerBound, regions[0].BaseAddress);
                    Assert.Equal(config.UserAddressSpaceUpperBound, regions[regions.Count - 1].EndAddress);
                    int checkedMappings = 0;
                    long mappedBytes = 0;
                    foreach (string line in File.ReadAllLines("/proc/" + sleep.Id + "/maps"))
                    {
                        string[] fields = line.Split(' ');
                        ulong start = Convert.ToUInt64(fields[0].Split('-')[0], 16);
                        string access = fields[1];
                        if (start > MemoryAddress.ToUInt64(config.UserAddressSpaceUpperBound) || access.StartsWith("---"))
                            continue;
                        MemoryRegionInfo region = RegionAt(regions, start);
                        Assert.True(region.IsReadable, line);
                        Assert.Equal(access[1] == 'w', region.IsWriteable);
                        Assert.Equal(access[2] == 'x', region.IsExecutable);
                        checkedMappings++;
                        mappedBytes += (long) (Convert.ToUInt64(fields[0].Split('-')[1], 16) - start);
                    }
                    Assert.True(checkedMappings > 3);

                    // The memory-info list's totals by kind: the mapped bytes, and apart from them the unmapped rest as the
                    // kind the map draws in the legend's free-memory colour (StripeMapView: NativeContent is white).
                    long mappedTotal = 0, freeTotal = 0;
                    MemoryRegionCollection byType = engine.VirtualMemory.MemoryRegionsByType;
                    for (int i = 0; i < byType.Count; i++)
                    {
                        if (byType[i].ContentType == ContentKind.NativeContent) freeTotal += byType[i].Extent; else mappedTotal += byType[i].Extent;
                    }
                    Assert.Equal(mappedBytes, mappedTotal);
                    Assert.Equal(MemoryAddress.Difference(config.UserAddressSpaceUpperBound, config.UserAddressSpaceLowerBound) + 1 - mappedBytes, freeTotal);
                }
                finally
                {
                    sleep.Kill();
                    sleep.WaitForExit();
                    engine.Detach();
                }
            }

            // A process that has ended meanwhile can't be attached.
            using (MemoryEngine engine = new MemoryEngine())
            {
                Assert.False(engine.Attach(sleep.Id));
            }
        }

        private static MemoryRegionInfo RegionAt(MemoryRegionCollection regions, ulong address)
        {
            for (int i = 0; i < regions.Count; i++)
            {
                if (MemoryAddress.ToUInt64(regions[i].BaseAddress) <= address && address <= MemoryAddress.ToUInt64(regions[i].EndAddress))
                    return regions[i];
            }
            throw new InvalidOperationException("no region at " + address.ToString("X"));
        }

        private static ScriptedDebugger ClrDebugger()
        {
            ScriptedDebugger debugger = new ScriptedDebugger();
            debugger.Answer("!eeheap -gc",
                "Number of GC Heaps: 1\n" +
                "generation 0 starts at 0x02e22e4c\n" +
                "segment     begin      allocated     size\n" +
                "02e20000  02e22e4c  02f21ff0 Size: 0x000ff1a4(1044388)\n" +
                "Large object heap starts at 0x03e21000\n" +
                "segment     begin      allocated     size\n" +
                "03e20000  03e21000  03e25010 Size: 0x4010(16400)\n" +
                "\n");
            debugger.Answer("!eeheap -loaderheap",
                Dashes + " Loader Heap for Domain 0x0015A000 " + Dashes + "\n" +
                "0x00160000 0x00161000 (4096 bytes)\n" +
                Dashes + " Module 0x00AB1234 app.exe " + Dashes + "\n" +
                "0x00170000 0x00172000 (8192 bytes) 0x00180000 0x00181000 (4096 bytes)\n");
            return debugger;
        }
    }
}
