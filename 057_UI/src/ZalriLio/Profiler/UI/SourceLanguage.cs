/*
 * Three-way choice of source language: CS, VB, or Other for anything else.
 */
namespace ZalriLio.Profiler.UI{
    public enum SourceLanguage {
        CS,
        VB,
        Other
    }
}
