/*
 * Wraps one usage session started at construction and forwards product, feature and licence
 * reports to it. The constructor builds the session factory from the given product name and the
 * executing assembly's version, routes the factory's info and error logging to the
 * "Zalrilio.Usage" component logger, and starts the session with an empty data dictionary. The
 * same session also backs a reporter assigned to the static Fur.Instance. RunOperationWithFur
 * times a delegate and reports either a success event with its data or a failure event before
 * rethrowing. Dispose ends the session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Devart.Data.Oracle;
using ZalriLio.Logging.SharedUtilsLog.SharedUtils.Logging;
using ZalriLio.Usage.Client;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage;

public sealed class UsageHelper : IUsageHelper, IDisposable
{
   private readonly IDisposableUsageSession m_UsageSession;

   public UsageHelper(
      string productName,
      TimeSpan disposalTimeout)
   {
      var log = Logger.GetComponentLogger("Zalrilio.Usage");
      var usageSessionFactory = new UsageSessionFactory(productName, Assembly.GetExecutingAssembly().GetName().Version, new DefaultUsageLogger(info => log.LogInformation(info), (error, exception) => log.LogError(exception, error)));
      usageSessionFactory.DisposalTimeOut = disposalTimeout;
      var objectData = new Dictionary<string, string>();
      m_UsageSession = usageSessionFactory.StartUsageSession((IDictionary<string, string>) objectData);
      var usageSession = (IUsageSession) m_UsageSession;
      var client = RGTelemetryClientFactory.GetTelemetryClient(RGProduct.OracleCompare);
      var instance = RGEnvironment.Instance;
      var empty = Guid.Empty;
      // This is a static assignment, so the most recently constructed UsageHelper decides where
      // reports through Fur.Instance go.
      Fur.Instance = new AppInsightsUsageReporter(usageSession, client, instance, empty.ToString());
   }

   public void ReportProductAndFeatureUsage(ProductUsageEventType eventType, object? payload = null)
   {
      m_UsageSession.ReportProductUsage(eventType.EventType);
      m_UsageSession.ReportFeatureUsage(eventType.EventType, payload);
   }

   public void ReportFeatureUsage(FeatureUsageEventType eventType, object? payload = null)
   {
      m_UsageSession.ReportFeatureUsage(eventType.EventType, payload);
   }

   public T RunOperationWithFur<T>(
      FeatureUsageEventType eventType,
      FeatureUsageEventType failedEventType,
      Func<ResultWithFurData<T>> operation)
   {
      var stopwatch = Stopwatch.StartNew();
      try
      {
         var resultWithFurData = operation.Invoke();
         var dictionary = resultWithFurData.FurData;
         // The elapsed time is written into the operation's own FurData dictionary and replaces
         // any "duration" key it already holds.
         dictionary["duration"] = stopwatch.ElapsedMilliseconds;
         ReportFeatureUsage(eventType, dictionary);
         return resultWithFurData.Result;
      }
      catch (Exception ex)
      {
         var payload = new Dictionary<string, object?>()
         {
            ["exception"] = GetPropertiesForException(ex)
         };
         ReportFeatureUsage(failedEventType, payload);
         // The failure is reported first, and the bare throw then keeps the original stack trace
         // for the caller.
         throw;
      }
   }

   public static object? GetPropertiesForException(Exception? exception)
   {
      if (exception == null)
         return null;
      var exceptionType = exception.GetType().Name;
      var stackTrace = exception.StackTrace;
      // Only an OracleException contributes its error code. Every other exception reports 0.
      var errorCode = exception is OracleException oracleException ? ((ExternalException) oracleException).ErrorCode : 0;
      return new
      {
         ExceptionType = exceptionType,
         StackTrace = stackTrace,
         ErrorCode = errorCode
      };
   }

   public void LicenceStateCheckedCallback(
      IDictionary<string, object?>? identifiableinformation,
      IDictionary<string, object?>? nonidentifiableinformation)
   {
      m_UsageSession.ReportLicenceInfomation(identifiableinformation, nonidentifiableinformation);
   }

   public void Dispose()
   {
      m_UsageSession?.Dispose();
   }
}
