/*
 * Builds ETW loggers from a deserialized configuration, keyed by rule name. BuildConfiguration
 * loads variables with user name and root drive expanded, then checks the application name. For
 * each ETW target it finds and validates the rule and the target, expands the file name, and then
 * creates an EtwLogger or reloads the existing one. Subclasses must supply the IEventLogger.
 */
using CommonLoggerSDK.Core;
using CommonLoggerSDK.Entities.ConfigNodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonLoggerSDK.Service
{
  public class LoggerEtwConfig : ILoggerConfig
  {
    private const string USER_NAME = "${var:username}";
    private const string ROOT_DRIVE = "${var:rootdrive}";

    /// <summary>
    /// Maps ${var:name} placeholders to their expanded values and is replaced as a whole on each
    /// BuildConfiguration.
    /// </summary>
    private Dictionary<string, string> variableInfo = new Dictionary<string, string>();
    /// <summary>
    /// Kept across BuildConfiguration calls, so a later call reloads loggers with matching rule
    /// names and keeps loggers whose rules have left the configuration.
    /// </summary>
    private readonly Dictionary<string, CommonLoggerBase> _loggers = new Dictionary<string, CommonLoggerBase>();

    protected LoggerEtwConfig()
    {
    }

    public void BuildConfiguration(CommonLoggerConfig commonLoggerConfig)
    {
      LoadVariableInfo(commonLoggerConfig.Variables);
      ValidateApplicationName(commonLoggerConfig.ApplicationName);

      BuildEtwLoggers(commonLoggerConfig);
    }

    public Dictionary<string, CommonLoggerBase> GetAllLoggers()
    {
      return _loggers;
    }

    private string SetFileName(EtwTarget etwTarget)
    {
      if (variableInfo.Any())
      {
        foreach (var variable in variableInfo)
        {
          etwTarget.FileName = etwTarget.FileName.Replace(variable.Key, variable.Value);
        }
      }
      // Runs after the configuration variables, so placeholders written directly in FileName are
      // still expanded; the target object itself is changed in place.
      etwTarget.FileName = etwTarget.FileName.Replace(USER_NAME, LocalUser.GetName()).Replace(ROOT_DRIVE, LocalUser.GetRootDrive());

      return etwTarget.FileName;
    }

    private void LoadVariableInfo(List<Variable> variables)
    {
      variableInfo = new Dictionary<string, string>();
      foreach (Variable variable in variables)
      {
        string value = variable.Value;
        if (value.Contains(USER_NAME))
          value = value.Replace(USER_NAME, LocalUser.GetName());

        if (value.Contains(ROOT_DRIVE))
          value = value.Replace(ROOT_DRIVE, LocalUser.GetRootDrive());

        // A variable named logdir gets the key ${var:logdir}, since the doubled braces are literal
        // braces; a repeated variable name makes Add throw ArgumentException.
        string keyName = $"${{var:{variable.Name}}}";
        variableInfo.Add(keyName, value);
      }
    }

    private void BuildEtwLoggers(CommonLoggerConfig commonLoggerConfig)
    {
      foreach (Target target in commonLoggerConfig.Targets)
      {
        if (target is EtwTarget etwTarget)
        {
          // The rule is looked up before the target is validated, so a target without a matching
          // rule reports the missing rule first.
          Rule rule = FindTargetRule(commonLoggerConfig.Rules, etwTarget);
          ValidateTarget(etwTarget);

          etwTarget.FileName = SetFileName(etwTarget);

          if (_loggers.Any())
          {
            // Only an existing EtwLogger under the same rule name is reloaded; any other logger
            // already stored under that name makes the Add below throw.
            if (_loggers.TryGetValue(rule.Name, out CommonLoggerBase existingLogger) && existingLogger is EtwLogger logger)
            {
              logger.ReloadConfiguration(etwTarget, rule.MinLevel, commonLoggerConfig.EnableLog);
              continue;
            }
          }

          _loggers.Add(rule.Name, new EtwLogger(GetEventLogger(), etwTarget, rule.MinLevel, commonLoggerConfig.EnableLog));
        }
      }
    }

    private void ValidateTarget(EtwTarget etwTarget)
    {
      if (string.IsNullOrEmpty(etwTarget.Name))
        throw new ArgumentNullException($"ETW: {nameof(etwTarget.Name)} in configuration file does not exist!");

      if (string.IsNullOrEmpty(etwTarget.ChannelName))
        throw new ArgumentNullException("ETW: Channel name in configuration file does not exist!");

      if (string.IsNullOrEmpty(etwTarget.FileName))
        throw new ArgumentNullException("ETW: Filename in configuration file does not exist!");

      if (string.IsNullOrEmpty(etwTarget.SessionName))
        throw new ArgumentNullException("ETW: Session name in configuration file does not exist!");
    }

    private Rule FindTargetRule(List<Rule> rules, Target target)
    {
      try
      {
        // First throws when no rule writes to this target. That error and every ValidateRule
        // failure are rethrown as the same Rule not found ArgumentException.
        Rule rule = rules.First(r => r.getTargetName() == target.Name);
        ValidateRule(rule);

        return rule;
      }
      catch (Exception ex)
      {
        throw new ArgumentException($"Rule not found for target: {target.Name}", ex);
      }
    }

    private void ValidateRule(Rule rule)
    {
      if (string.IsNullOrEmpty(rule.WriteTo))
        throw new ArgumentNullException($"Your {nameof(rule)} {rule.Name} in configuration file does not have a {nameof(rule.WriteTo)} parameter");

      if (string.IsNullOrEmpty(rule.Name))
        throw new ArgumentNullException($"ETW: Your {nameof(rule)} in configuration file does not have a {nameof(rule.Name)} parameter");

      if (string.IsNullOrEmpty(rule.MinLevel))
        throw new ArgumentNullException($"ETW: Your {nameof(rule)} with {rule.Name} name in configuration file does not have a Minimal Level parameter");
    }

    private void ValidateApplicationName(string applicationName)
    {
      if (string.IsNullOrEmpty(applicationName))
        throw new ArgumentNullException("ETW: Application Name cannot be null");
    }

    /// <summary>
    /// The base version throws, so creating any ETW logger requires a subclass override.
    /// </summary>
    protected virtual IEventLogger GetEventLogger()
    {
      throw new NotSupportedException($"{nameof(GetEventLogger)} must be overridden.");
    }
  }
}
