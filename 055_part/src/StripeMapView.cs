/*
 * Supplies colors and brushes for drawing memory regions as stripes, through IStripeProvider.
 * Setting Stripes stores the region collection and reads the user address-space extent and the
 * page size from the engine host service. It must be set before TotalExtent or GetStripeExtent is
 * used, because until then pageSize is 0 and they divide by it. Each stripe's color comes from its
 * content kind and subtype and is blended with white; its brush pattern comes from its access
 * rights. Brushes are cached per pattern and color and released through DisposeStripeBrush.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

[PermitService( typeof(IEngineHost) )]
[Provider]
public class StripeMapView : IStripeProvider
{
    private MemoryRegionCollection stripes = null;
    /// <summary>
    /// There is one cache per pattern, keyed by the final blended Color, so equal colors reuse one
    /// brush object.
    /// </summary>
    private Hashtable solidBrushes = new Hashtable();
    private Hashtable readOnlyBrushes = new Hashtable();
    private Hashtable executableBrushes = new Hashtable();
    private Hashtable otherBrushes = new Hashtable();
    [RouterName]
    private ChildHost serviceHost = new ChildHost( StringDecoder.Decode("ᒵᓒᓗᓎᓊᓛᒶᓊᓙᒶᓎᓖᓘᓛᓢᒻᓎᓐᓒᓘᓗᒭᓊᓝᓊᒼᓘᓞᓛᓌᓎ") );
    private long addressSpaceExtent = 0;
    private long pageSize = 0;

    public StripeMapView() {}

    public MemoryRegionCollection Stripes
    {
        get
        {
            return this.stripes;
        }
        set
        {
            this.stripes = value;
            // The engine configuration is re-read on every assignment, so the extents reflect the
            // engine at that moment.
            IEngineHost host = this.serviceHost.GetService( typeof(IEngineHost) ) as IEngineHost;
            this.addressSpaceExtent = host.Engine.MemoryConfiguration.UserAddressSpaceExtent;
            this.pageSize = host.Engine.MemoryConfiguration.PageSize;
        }
    }

    public long TotalExtent
    {
        get
        {
            // Counts pages with truncating division; for example, 0x80000000 bytes with 4096-byte
            // pages gives 524288.
            return this.addressSpaceExtent / this.pageSize;
        }
    }

    public int StripeCount
    {
        get
        {
            if ( this.stripes == null )
                return 0;
            return this.stripes.Count;
        }
    }

    private Color GetStripeColor( int iStripe )
    {
        MemoryRegionInfo stripeInfo = this.stripes[iStripe];
        
        // The checks run in order, so heap subtypes win over content kind, native and STL content
        // win over the Stack and DLL subtypes, and anything unmatched falls through to DarkBlue.
        if ( stripeInfo.ContentSubType == ContentSubType.HeapIndex )
            return Color.DarkGreen;
        else if ( stripeInfo.ContentSubType == ContentSubType.HeapInternal )
            return Color.LightGreen;
        else if ( stripeInfo.ContentSubType == ContentSubType.HeapSpare )
            return Color.Purple;
        else if ( stripeInfo.ContentSubType == ContentSubType.HeapUnused )
            return ColorUtil.Blend( Color.Pink, Color.Purple, 1, 1 ); 
        else if ( stripeInfo.ContentType == ContentKind.NativeContent )
            return Color.White;
        else if ( stripeInfo.ContentType == ContentKind.STL_Content )
            return Color.PaleTurquoise;
        else if ( stripeInfo.ContentSubType == ContentSubType.Stack )
        {
            if ( stripeInfo.IsSystem )
                return Color.Yellow;
            else
                return Color.Orange;
        }
        else if ( stripeInfo.ContentSubType == ContentSubType.DLL )
            return Color.Red;

        return Color.DarkBlue;
    }
    
    public Brush GetStripeBrush( int iStripe )
    {
        // The cache key is this blended color, not the raw GetStripeColor result.
        Color stripeColor = ColorUtil.Blend( this.GetStripeColor( iStripe ), Color.FromArgb( 255, 255, 255 ), 2, 1 );
        MemoryRegionInfo stripeInfo = this.stripes[iStripe];
        
        // Executable wins over the other rights. Read-only means readable and not writeable, and
        // readable plus writeable is solid; anything else, such as no access or write-only, gets
        // the cross-hatch set.
        if ( stripeInfo.IsExecutable )
            return this.GetBrushSet( this.executableBrushes, stripeColor );
        else if ( !stripeInfo.IsWriteable && stripeInfo.IsReadable )
            return this.GetBrushSet( this.readOnlyBrushes, stripeColor );
        else if ( stripeInfo.IsReadable && stripeInfo.IsWriteable )
            return this.GetBrushSet( this.solidBrushes, stripeColor );
    
        return this.GetBrushSet( this.otherBrushes, stripeColor );
    }

    private Brush GetBrushSet( Hashtable brushSet, Color stripeColor )
    {
        Brush brush = (Brush)brushSet[stripeColor];
        if ( brush != null )
            return brush;

        // The set is matched by reference, so only this instance's four tables produce a brush,
        // and any other table reaches the throw below.
        if ( brushSet == this.solidBrushes )
        {
            brush = new SolidBrush( stripeColor );
        }
        if ( brushSet == this.readOnlyBrushes )
        {
            // The hatch lines are the stripe color darkened with black, drawn over the stripe
            // color itself.
            brush = new HatchBrush( HatchStyle.ForwardDiagonal, ColorUtil.Blend( stripeColor, Color.Black, 2, 1 ), stripeColor );
        }
        if ( brushSet == this.executableBrushes )
        {
            brush = new HatchBrush( HatchStyle.SmallCheckerBoard, ColorUtil.Blend( stripeColor, Color.Black, 2, 1 ), stripeColor );
        }
        if ( brushSet == this.otherBrushes )
        {
            brush = new HatchBrush( HatchStyle.DiagonalCross, ColorUtil.Blend( stripeColor, Color.Black, 8, 1 ), stripeColor );
        }
        
        if ( brush == null )
            throw new ApplicationException( MessageFormatter.Format( MessageFormatter.Format( StringDecoder.Decode( "ᒬᓘᓞᓕᓍᓗᒐᓝᒉᓌᓛᓎᓊᓝᓎᒉᓋᓛᓞᓜᓑᒉᓏᓘᓛᒉᓕᓒᓗᓎᓊᓛᒉᓖᓊᓙᒗ" ) ) ) );

        // The cached brush is returned again for later calls, so callers should release it only
        // through DisposeStripeBrush, which also drops it from the cache.
        brushSet[stripeColor] = brush;
        return brush;
    }

    public void DisposeStripeBrush( Brush brush )
    {
        Hashtable brushSet = null;
        // All four caches are scanned, and the last one holding the brush is chosen. A brush found
        // in no cache is not disposed.
        if ( this.solidBrushes.ContainsValue( brush ) )
            brushSet = this.solidBrushes;
        if ( this.readOnlyBrushes.ContainsValue( brush ) )
            brushSet = this.readOnlyBrushes;
        if ( this.executableBrushes.ContainsValue( brush ) )
            brushSet = this.executableBrushes;
        if ( this.otherBrushes.ContainsValue( brush ) )
            brushSet = this.otherBrushes;

        if ( brushSet != null )
        {
            foreach ( DictionaryEntry e in brushSet )
            {
                if ( e.Value == brush )
                {
                    // The loop stops right after Remove, because changing a Hashtable invalidates
                    // its running enumerator.
                    brushSet.Remove( e.Key );
                    brush.Dispose();
                    break;
                }
            }
        }
    }

    public long GetStripeExtent( int iStripe )
    {
        MemoryRegionInfo stripe = Stripes[iStripe];
        // Uses the same page division as TotalExtent, so a region smaller than one page yields 0.
        return stripe.Extent / this.pageSize;
    }

    public object GetStripeTag( int iStripe )
    {
        return Stripes[iStripe];
    }
}
