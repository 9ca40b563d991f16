/*
 * Pairs a source script with the target script of the same name and fixes their difference type
 * when built. Only a source gives Added, only a target gives Removed, and both give Equal or
 * Different according to the scripts' ContentEquals.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces;

namespace ZalriLio.DalbeBex.Engine.Migrations.MigrationsComparison
{
  public class MigrationScriptComparisonResult
  {
    private readonly MigrationScript m_SourceScript;
    private readonly MigrationScript m_TargetScript;
    private readonly DifferenceType m_ResultType;

    internal MigrationScriptComparisonResult(MigrationScript sourceScript, MigrationScript targetScript)
    {
      // At least one side is required. With both null, there would be no classification to make.
      if (sourceScript == null && targetScript == null)
        throw new ArgumentException("Either sourceScript or targetScript must be not-null");

      m_SourceScript = sourceScript;
      m_TargetScript = targetScript;

      if (m_SourceScript != null && m_TargetScript == null)
      {
        m_ResultType = DifferenceType.Added;
      }
      else if (m_SourceScript == null && m_TargetScript != null)
      {
        m_ResultType = DifferenceType.Removed;
      }
      else
      {

        m_ResultType = sourceScript.ContentEquals(targetScript) ? DifferenceType.Equal : DifferenceType.Different;
      }
    }

    public MigrationScript SourceScript
    {
      get { return m_SourceScript; }
    }

    public MigrationScript TargetScript
    {
      get { return m_TargetScript; }
    }

    public DifferenceType ResultType
    {
      get { return m_ResultType; }
    }
  }
}
