/*
 * Runs an iterative layout over a LayoutGraph. ApplyLayout resets edge routes when NormalizeInput
 * is set, builds an EnergyModel and a SimulationContext around it, and runs the initial hooks. It
 * then hands the pre-processors, initializer and strategy to the configurator and runs the
 * pre-step hooks. Next it loops until the termination criterion matches, recording the iteration
 * and the criterion's weight before each pass. However the loop ends, the final hooks run, node
 * centres are written back and the model is released.
 */
using App.Layout;
using App.Maps;
using Collections;
using zaldaNia.yFiles.Algorithms;

namespace GraphLayout;

internal class IterativeLayouter : CanonicalMultiStageLayouter
{
    public static readonly object LayoutDefault;

    private IObjectList initialHooks;

    private IObjectList preProcessors;

    private ICostEvaluator initializer;

    private IOperationRunner layoutStrategy;

    private IPredicate terminationCriterion;

    private ICommandHandler configurator;

    private IObjectList preStepHooks;

    private IObjectList finalHooks;

    private IObjectList stepHooks;

    /// <summary>
    /// Created anew by each ApplyLayout and kept afterwards, so Context still returns the last
    /// run's context.
    /// </summary>
    protected SimulationContext context;

    /// <summary>
    /// Exists only during ApplyLayout: it is null before the first run and null again after each
    /// run releases it.
    /// </summary>
    private EnergyModel energyModel;

    /// <summary>
    /// True only inside the try block. Initial and pre-step hooks see false, while final hooks
    /// still see true.
    /// </summary>
    private bool isRunning;

    private bool useEnergyModel = true;

    private double nodeSpacing = 50.0;

    private double edgeSpacing = 50.0;

    private bool normalizeInput = true;

    private IObjectList stages;

    public const double DefaultEdgeLength = 50.0;

    public const double DefaultNodeDistance = 50.0;

    public virtual bool NormalizeInput
    {
        get
        {
            return normalizeInput;
        }
        set
        {
            normalizeInput = value;
        }
    }

    public IterativeLayouter()
        : this(installDefaultStages: true)
    {
    }

    /// <summary>
    /// With installDefaultStages false, the CoolDownOptions stage is skipped. The edge-length
    /// initial hook and the GroupedNodeAnimator stage are always installed, after any default
    /// stage.
    /// </summary>
    public IterativeLayouter(bool installDefaultStages)
    {
        initialHooks = new ObjectList();
        preProcessors = new ObjectList();
        initializer = new EdgeForceModel();
        layoutStrategy = new DampingForce();
        terminationCriterion = new SmoothedThresholdPolicy();
        configurator = new SwapOptimizer(false);
        preStepHooks = new ObjectList();
        finalHooks = new ObjectList();
        stepHooks = new ObjectList();
        stages = new ObjectList();
        ComponentLayouterEnabled = false;
        HideGroupNodes = true;
        if (installDefaultStages)
        {
            InstallDefaultStages();
        }
        AddInitialHook(new EdgeLengthAssigner(this));
        InstallFinalStages();
    }

    protected virtual void InstallDefaultStages()
    {
        AddStage(new CoolDownOptions());
    }

    protected virtual void InstallFinalStages()
    {
        AddStage(new GroupedNodeAnimator());
    }

    /// <summary>
    /// The stage visits the layouter before it is stored, so whatever it configures is already in
    /// place when it appears in Stages.
    /// </summary>
    public virtual void AddStage(IVisitor stage)
    {
        stage.Visit(this);
        stages.Add(stage);
    }

    public virtual IObjectList Stages
    {
        get
        {
            return CollectionUtils.WrapReadOnlyList(stages);
        }
    }

    public override bool TryApply(LayoutGraph graph)
    {
        return CanApplyLayout(graph);
    }

    /// <summary>
    /// A graph with no nodes is rejected; TryApply returns the same answer.
    /// </summary>
    public override bool CanApplyLayout(LayoutGraph graph)
    {
        return graph.NodeCount != 0;
    }

    /// <summary>
    /// The model is built before the context because CreateContext passes the model in, and the
    /// context is built before any hook because every hook receives it. If the loop exits through
    /// an exception, the finally block still runs the final hooks, writes the positions reached so
    /// far and releases the model.
    /// </summary>
    public override void ApplyLayout(LayoutGraph graph)
    {
        NormalizeGraph(graph);
        energyModel = CreateEnergyModel(graph);
        context = CreateContext();
        RunInitialHooks();
        ConfigureStages();
        RunPreStepHooks();
        try
        {
            isRunning = true;
            int iteration = 0;
            // The criterion is checked before every pass, so a run can end with zero iterations.
            while (!IsTerminated())
            {
                AlgorithmAbortedException.ThrowIfAborted();
                UpdateStep(iteration);
                configurator.Start(context);
                RunStepHooks();
                OnStepCompleted();
                iteration++;
            }
        }
        finally
        {
            RunFinalHooks();
            ApplyPositions();
            ReleaseEnergyModel(graph);
            isRunning = false;
        }
    }

    /// <summary>
    /// Clearing the field makes Energy and EnergyModel return null between runs.
    /// </summary>
    protected virtual void ReleaseEnergyModel(LayoutGraph graph)
    {
        energyModel.Release(graph);
        energyModel = null;
    }

    /// <summary>
    /// Stores the criterion's weight for the current context before the configurator starts the
    /// pass.
    /// </summary>
    protected virtual void UpdateStep(int iteration)
    {
        context.Iteration = iteration;
        context.Energy = terminationCriterion.GetWeight(context);
    }

    protected virtual void OnStepCompleted()
    {
    }

    private void RunStepHooks()
    {
        for (int i = 0; i < stepHooks.Count; i++)
        {
            IWorkItem workItem = (IWorkItem)stepHooks.GetElementAt(i);
            workItem.Process(context, energyModel);
        }
    }

    private void RunFinalHooks()
    {
        for (int i = 0; i < finalHooks.Count; i++)
        {
            IWorkItem workItem = (IWorkItem)finalHooks.GetElementAt(i);
            workItem.Process(context, energyModel);
        }
    }

    private void RunPreStepHooks()
    {
        for (int i = 0; i < preStepHooks.Count; i++)
        {
            IWorkItem workItem = (IWorkItem)preStepHooks.GetElementAt(i);
            workItem.Process(context, energyModel);
        }
    }

    protected virtual bool IsTerminated()
    {
        return terminationCriterion.Matches(context);
    }

    /// <summary>
    /// Runs once per layout, after the initial hooks. It passes the pre-processors, the initializer
    /// and the strategy in that order, then calls Stop.
    /// </summary>
    protected virtual void ConfigureStages()
    {
        configurator.Handle(preProcessors);
        configurator.Configure(initializer);
        configurator.Dispatch(layoutStrategy);
        configurator.Stop();
    }

    protected virtual void NormalizeGraph(LayoutGraph graph)
    {
        if (normalizeInput)
        {
            LayoutUtilities.ResetAllEdgeRoutes(graph);
        }
    }

    public virtual SimulationContext Context
    {
        get
        {
            return context;
        }
    }

    internal virtual SimulationContext GetContext()
    {
        return context;
    }

    internal virtual void SetContext(SimulationContext newContext)
    {
        context = newContext;
    }

    protected virtual void ApplyPositions()
    {
        energyModel.ApplyToGraph();
    }

    public virtual EnergyModel CreateEnergyModel(LayoutGraph graph)
    {
        return new EnergyModel(graph);
    }

    protected virtual void RunInitialHooks()
    {
        for (int i = 0; i < initialHooks.Count; i++)
        {
            IWorkItem workItem = (IWorkItem)initialHooks.GetElementAt(i);
            workItem.Process(context, energyModel);
        }
    }

    protected virtual SimulationContext CreateContext()
    {
        // useEnergyModel is read only here, so changing UseEnergyModel during a run takes effect
        // on the next ApplyLayout.
        return new SimulationContext(energyModel, this, useEnergyModel);
    }

    public virtual double NodeSpacing
    {
        get
        {
            return nodeSpacing;
        }
        set
        {
            nodeSpacing = value;
        }
    }

    public virtual double EdgeSpacing
    {
        get
        {
            return edgeSpacing;
        }
        set
        {
            edgeSpacing = value;
        }
    }

    public virtual bool UseEnergyModel
    {
        get
        {
            return useEnergyModel;
        }
        set
        {
            useEnergyModel = value;
        }
    }

    public virtual void AddPreProcessor(IFunctionEvaluator preProcessor)
    {
        preProcessors.Add(preProcessor);
    }

    public virtual IObjectList PreProcessors
    {
        get
        {
            return CollectionUtils.WrapReadOnlyList(preProcessors);
        }
    }

    /// <summary>
    /// Add allows duplicates, while this removes only the first matching entry and ignores an
    /// absent one. The other Remove methods behave the same way.
    /// </summary>
    public virtual void RemovePreProcessor(IFunctionEvaluator preProcessor)
    {
        int index = preProcessors.IndexOf(preProcessor);
        if (index >= 0)
        {
            preProcessors.Remove(index);
        }
    }

    public virtual void AddPreStepHook(IWorkItem hook)
    {
        preStepHooks.Add(hook);
    }

    public virtual void RemovePreStepHook(IWorkItem hook)
    {
        int index = preStepHooks.IndexOf(hook);
        if (index >= 0)
        {
            preStepHooks.Remove(index);
        }
    }

    public virtual IObjectList PreStepHooks
    {
        get
        {
            return CollectionUtils.WrapReadOnlyList(preStepHooks);
        }
    }

    public virtual void AddFinalHook(IWorkItem hook)
    {
        finalHooks.Add(hook);
    }

    public virtual void RemoveFinalHook(IWorkItem hook)
    {
        int index = finalHooks.IndexOf(hook);
        if (index >= 0)
        {
            finalHooks.Remove(index);
        }
    }

    public virtual IObjectList FinalHooks
    {
        get
        {
            return CollectionUtils.WrapReadOnlyList(finalHooks);
        }
    }

    public virtual void AddStepHook(IWorkItem hook)
    {
        stepHooks.Add(hook);
    }

    public virtual void RemoveStepHook(IWorkItem hook)
    {
        int index = stepHooks.IndexOf(hook);
        if (index >= 0)
        {
            stepHooks.Remove(index);
        }
    }

    public virtual IObjectList StepHooks
    {
        get
        {
            return CollectionUtils.WrapReadOnlyList(stepHooks);
        }
    }

    public virtual bool IsRunning
    {
        get
        {
            return isRunning;
        }
    }

    public virtual IDiagram Energy
    {
        get
        {
            return energyModel;
        }
    }

    public virtual EnergyModel EnergyModel
    {
        get
        {
            return energyModel;
        }
    }

    internal virtual IOperationRunner GetLayoutStrategy()
    {
        return layoutStrategy;
    }

    internal virtual void SetLayoutStrategy(IOperationRunner strategy)
    {
        layoutStrategy = strategy;
    }

    public virtual IPredicate TerminationCriterion
    {
        get
        {
            return terminationCriterion;
        }
        set
        {
            terminationCriterion = value;
        }
    }

    internal virtual ICommandHandler GetConfigurator()
    {
        return configurator;
    }

    internal virtual void SetConfigurator(ICommandHandler handler)
    {
        configurator = handler;
    }

    internal virtual ICostEvaluator GetInitializer()
    {
        return initializer;
    }

    internal virtual void SetInitializer(ICostEvaluator evaluator)
    {
        initializer = evaluator;
    }

    public virtual void AddInitialHook(IWorkItem hook)
    {
        initialHooks.Add(hook);
    }

    public virtual void RemoveInitialHook(IWorkItem hook)
    {
        int index = initialHooks.IndexOf(hook);
        if (index >= 0)
        {
            initialHooks.Remove(index);
        }
    }

    /// <summary>
    /// LayoutDefault refers to the same key object as OrganicLayouter.EdgeLengthDataKey and is
    /// assigned once, when the type is first used.
    /// </summary>
    static IterativeLayouter()
    {
        LayoutDefault = OrganicLayouter.EdgeLengthDataKey;
    }
}
