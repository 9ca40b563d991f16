namespace ZalriLio.Compare.CommonUI.Shared
{
    /// <summary>
    /// Named feature usage events; the name is sent as the event type.
    /// </summary>
    public class FeatureEventType
    {
        public static readonly FeatureEventType ComparisonGroupingChanged = new FeatureEventType("comparison.grouping.changed");
        public static readonly FeatureEventType DatabaseCreated = new FeatureEventType("database.created");
        public static readonly FeatureEventType DatabaseCreationFailed = new FeatureEventType("database.creation.failed");
        public static readonly FeatureEventType DeploymentScriptCopied = new FeatureEventType("database.deployment.script.copied");
        public static readonly FeatureEventType DeploymentScriptOpened = new FeatureEventType("database.deployment.script.opened");
        public static readonly FeatureEventType DeploymentScriptSaved = new FeatureEventType("database.deployment.script.saved");
        public static readonly FeatureEventType DifferencesPaneHelpClicked = new FeatureEventType("differences-pane.help.clicked");
        public static readonly FeatureEventType ObjectDiffGenerated = new FeatureEventType("object.diff.generated");
        public static readonly FeatureEventType ProductSwitcherFur = new FeatureEventType("product-switcher");
        public static readonly FeatureEventType ProjectComparedFromMyProjectDialog = new FeatureEventType("project.compared.my-projects");
        public static readonly FeatureEventType ProjectEditedFromMyProjectDialog = new FeatureEventType("project.edited.my-projects");
        public static readonly FeatureEventType ProjectOpenedFromOpenProjectDialog = new FeatureEventType("project.opened.open-project");
        public static readonly FeatureEventType SemanticDiffViewed = new FeatureEventType("object.semantic-diff.viewed");

        public FeatureEventType(string eventType)
        {
            EventType = eventType;
        }

        public string EventType { get; }
    }
}
