/*
 * Bundles five WeightedCalculator parameters for a force layout: edge attraction, node repulsion,
 * a range calculator, a ratio evaluator and a cap evaluator. Each wraps a core evaluator and
 * receives a time model and a Factor in the constructor, and Initialize registers all five as
 * pre-processors on the layouter. The properties read and write the wrapped Factor and TimeModel
 * values, the Count properties reach into the core forces' Mode, and ApplyPreset maps one level
 * onto the cap factor and both Modes.
 */
namespace GraphLayout {
	internal class CoolDownOptions : GroupNodeAnimatorBase {
		internal WeightedCalculator primaryParam;

		internal WeightedCalculator secondaryParam;

		internal WeightedCalculator rangeParam;

		internal WeightedCalculator ratioParam;

		internal WeightedCalculator capParam;

		public CoolDownOptions() {
			// The Create* factories are virtual and called from this constructor, so an override
			// runs before the subclass's own constructor body has run.
			this.primaryParam = new WeightedCalculator(this.CreatePrimaryModel(), WeightedCalculator.Linear, 0, 50);
			this.primaryParam.TimeModel = WeightedCalculator.Constant;
			this.primaryParam.Factor = 1;
			this.secondaryParam = new WeightedCalculator(this.CreateSecondaryModel(), WeightedCalculator.Linear, 0, 50);
			this.secondaryParam.TimeModel = WeightedCalculator.Constant;
			this.secondaryParam.Factor = 1;
			this.rangeParam = new WeightedCalculator(this.CreateRangeState(), WeightedCalculator.Linear, 0, 200);
			this.rangeParam.TimeModel = WeightedCalculator.LinearNeg;
			this.rangeParam.Factor = 0.3;
			this.capParam = new WeightedCalculator(this.CreateCapModel(), WeightedCalculator.Linear, 0, 10000);
			this.capParam.TimeModel = WeightedCalculator.Constant;
			// The cap starts at 0, and ApplyPreset raises it only for levels of 0.7 and above.
			this.capParam.Factor = 0;
			// The ratio evaluator is built directly, not through a factory, so subclasses cannot
			// replace it.
			this.ratioParam = new WeightedCalculator(new RatioEvaluator(), WeightedCalculator.Linear, 0, 1);
			this.ratioParam.TimeModel = WeightedCalculator.Linear;
			this.ratioParam.Factor = 0.01;
		}

		internal virtual ExponentCalculator.WeightedExponentCalculator CreateRangeState() {
			return new ExponentCalculator.WeightedExponentCalculator();
		}

		internal virtual IFunctionEvaluator CreatePrimaryModel() {
			return new EdgeAttractionForce();
		}

		internal virtual IFunctionEvaluator CreateSecondaryModel() {
			return new NodeRepulsionForce2();
		}

		internal virtual IFunctionEvaluator CreateCapModel() {
			return new CapEvaluator();
		}

		public override void Initialize(IterativeLayouter layouter) {
			base.Initialize(layouter);
			// The layouter receives the five pre-processors in the order of these calls.
			layouter.AddPreProcessor(this.primaryParam);
			layouter.AddPreProcessor(this.secondaryParam);
			layouter.AddPreProcessor(this.ratioParam);
			layouter.AddPreProcessor(this.rangeParam);
			layouter.AddPreProcessor(this.capParam);
		}

		public virtual double SecondaryValue {
			get {
				return this.secondaryParam.Factor;
			}
			set {
				this.secondaryParam.Factor = value;
			}
		}

		public virtual WeightedCalculator.IEasingFunction SecondaryMode {
			get {
				return this.secondaryParam.TimeModel;
			}
			set {
				this.secondaryParam.TimeModel = value;
			}
		}

		public virtual double PrimaryValue {
			get {
				return this.primaryParam.Factor;
			}
			set {
				this.primaryParam.Factor = value;
			}
		}

		public virtual WeightedCalculator.IEasingFunction PrimaryMode {
			get {
				return this.primaryParam.TimeModel;
			}
			set {
				this.primaryParam.TimeModel = value;
			}
		}

		public virtual double RatioValue {
			get {
				return this.ratioParam.Factor;
			}
			set {
				this.ratioParam.Factor = value;
			}
		}

		public virtual WeightedCalculator.IEasingFunction RatioMode {
			get {
				return this.ratioParam.TimeModel;
			}
			set {
				this.ratioParam.TimeModel = value;
			}
		}

		public virtual double RangeValue {
			get {
				return this.rangeParam.Factor;
			}
			set {
				this.rangeParam.Factor = value;
			}
		}

		public virtual double CapValue {
			get {
				return this.capParam.Factor;
			}
			set {
				this.capParam.Factor = value;
			}
		}

		/// <summary>
		/// This property has no setter; the range time model is changed through SetRangeMode.
		/// </summary>
		public virtual WeightedCalculator.IEasingFunction RangeMode {
			get {
				return this.rangeParam.TimeModel;
			}
		}

		public virtual void SetRangeMode(WeightedCalculator.IEasingFunction mode) {
			this.rangeParam.TimeModel = mode;
		}

		public virtual int SecondaryCount {
			get {
				// The cast needs CreateSecondaryModel to have returned a NodeRepulsionForce2; any
				// other evaluator makes this getter and setter throw InvalidCastException.
				return ((NodeRepulsionForce2)this.secondaryParam.CoreCalculator).Mode();
			}
			set {
				((NodeRepulsionForce2)this.secondaryParam.CoreCalculator).Mode(value);
			}
		}

		public virtual int PrimaryCount {
			get {
				// Likewise, this needs CreatePrimaryModel to have returned an EdgeAttractionForce.
				return ((EdgeAttractionForce)this.primaryParam.CoreCalculator).Mode();
			}
			set {
				((EdgeAttractionForce)this.primaryParam.CoreCalculator).Mode(value);
			}
		}

		public virtual void ApplyPreset(double level) {
			// Only a level of exactly 0 selects Mode 1 for both forces; negative levels fall into
			// the next branch.
			if ((level == 0)) {
				this.CapValue = 0;
				this.PrimaryCount = 1;
				this.SecondaryCount = 1;
				return;
			}

			if ((level < 0.2)) {
				this.CapValue = 0;
				this.PrimaryCount = 2;
				this.SecondaryCount = 1;
				return;
			}

			if ((level < 0.4)) {
				this.CapValue = 0;
				this.PrimaryCount = 2;
				this.SecondaryCount = 2;
				return;
			}

			// These are the same settings as the band above, so every level from 0.2 up to 0.5
			// behaves alike.
			if ((level < 0.5)) {
				this.CapValue = 0;
				this.PrimaryCount = 2;
				this.SecondaryCount = 2;
				return;
			}

			if ((level < 0.6)) {
				this.CapValue = 0;
				this.PrimaryCount = 3;
				this.SecondaryCount = 2;
				return;
			}

			if ((level < 0.7)) {
				this.CapValue = 0;
				this.PrimaryCount = 3;
				this.SecondaryCount = 3;
				return;
			}

			// From 0.7 upward both Modes stay at 3 and only the cap rises: 0.1, 0.3, 0.6, then 2
			// for level 1 and above. For example, a level of 0.85 gives a cap of 0.3.
			if ((level < 0.8)) {
				this.CapValue = 0.1;
				this.PrimaryCount = 3;
				this.SecondaryCount = 3;
				return;
			}

			if ((level < 0.9)) {
				this.CapValue = 0.3;
				this.PrimaryCount = 3;
				this.SecondaryCount = 3;
				return;
			}

			if ((level < 1)) {
				this.CapValue = 0.6;
				this.PrimaryCount = 3;
				this.SecondaryCount = 3;
				return;
			}

			this.CapValue = 2;
			this.PrimaryCount = 3;
			this.SecondaryCount = 3;
		}
	}
}
