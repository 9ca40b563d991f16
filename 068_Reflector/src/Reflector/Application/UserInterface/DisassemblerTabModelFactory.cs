/*
 * Creates tab models for browser items, each with an icon, a shortened header text and a
 * CodeIdentifier tag. The icon comes from the resolved object's interface type or, when nothing
 * resolved, from the identifier's kind. Both paths end in an image index, which is turned into a
 * bitmap once and then reused from a static cache. The header is the object's ToString, or the raw
 * identifier string when nothing resolved, trimmed by Strimmer with a fraction chosen per kind.
 */
namespace Reflector.Application.UserInterface
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Imaging;
	using System.Windows.Threading;

	using Reflector;
	using Reflector.CodeModel;
	using Reflector.Application.UserInterface.CustomControls;
    using Reflector.Application.UserInterface.CustomControls.ViewModel;
    using Reflector.Application.Util;

    static class DisassemblerTabModelFactory
    {
        /// <summary>
        /// Shared by every call and never cleared; access to it is not locked.
        /// </summary>
        private static readonly IDictionary<int, BitmapSource> s_TabImageSources = new Dictionary<int, BitmapSource>();

        private static BitmapSource GetImageSourceForImageIndex(int index)
        {
            BitmapSource imageSource = null;
            // Index -1 means no icon and returns null without touching the cache. A cached null
            // counts as a miss, so the resource lookup is tried again on the next call.
            if (index != -1)
            {
                s_TabImageSources.TryGetValue(index, out imageSource);
                if (imageSource == null)
                {
                    imageSource = ImageResource.GetBitmapSourceForBrowserImage(index);
                    s_TabImageSources[index] = imageSource;
                }
            }
            return imageSource;
        }

        private static BitmapSource GetImageSourceFor(CodeIdentifier identifier)
        {
            if (identifier == null) { return null; }

            int index = -1;
            // Every case sets an index, so the -1 starting value never survives here. Kinds not
            // listed fall to the default index 166, and where default sits among the cases does
            // not change the result.
            switch (identifier.IdentifierType)
            {
                case CodeIdentifier.CodeIdentifierType.None:
                    index = 0;
                    break;
                case CodeIdentifier.CodeIdentifierType.Assembly:
                    index = 151;
                    break;
                case CodeIdentifier.CodeIdentifierType.Module:
                    index = 153;
                    break;
                case CodeIdentifier.CodeIdentifierType.Resource:
                    index = 159;
                    break;
                case CodeIdentifier.CodeIdentifierType.Type:
                    index = 7;
                    break;
                case CodeIdentifier.CodeIdentifierType.Field:
                    index = 85;
                    break;
                case CodeIdentifier.CodeIdentifierType.Method:
                    index = 61;
                    break;
                case CodeIdentifier.CodeIdentifierType.Namespace:
                    index = 1;
                    break;
                case CodeIdentifier.CodeIdentifierType.Property:
                    index = 103;
                    break;
                case CodeIdentifier.CodeIdentifierType.Event:
                    index = 139;
                    break;
                default:
                    index = 166;
                    break;
                case CodeIdentifier.CodeIdentifierType.Xap:
                    index = 169;
                    break;
            }
            return GetImageSourceForImageIndex(index);
        }

        private static BitmapSource GetImageSourceFor(object activeItem)
        {
            if (activeItem == null) { return null; }
            int index = -1;
            // Tests run in order and the first match wins. Declarations are tested before their
            // reference interfaces, and IAssembly and IModule before their reference forms, so an
            // object implementing both gets the more specific icon. An object that matches none
            // keeps -1 and gets no image.
            if (activeItem is IAssembly) { index = 151; }
            else if (activeItem is IXapFile) { index = 169; }
            else if (activeItem is IAssemblyReference) { index = 152; }
            else if (activeItem is IEventDeclaration) { index = IconHelper.GetImageIndex(activeItem as IEventDeclaration); }
            else if (activeItem is IEventReference) { index = IconHelper.GetImageIndex(activeItem as IEventReference); }
            else if (activeItem is IFieldDeclaration) { index = IconHelper.GetImageIndex(activeItem as IFieldDeclaration); }
            else if (activeItem is IFieldReference) { index = IconHelper.GetImageIndex(activeItem as IFieldReference); }
            else if (activeItem is IMethodDeclaration) { index = IconHelper.GetImageIndex(activeItem as IMethodDeclaration); }
            else if (activeItem is IMethodReference) { index = IconHelper.GetImageIndex(activeItem as IMethodReference); }
            else if (activeItem is IModule) { index = 153; }
            else if (activeItem is IModuleReference) { index = 154; }
            else if (activeItem is INamespace) { index = 1; }
            else if (activeItem is IPropertyDeclaration) { index = IconHelper.GetImageIndex(activeItem as IPropertyDeclaration); }
            else if (activeItem is IPropertyReference) { index = IconHelper.GetImageIndex(activeItem as IPropertyReference); }
            else if (activeItem is IResource)
            {
                index = IconHelper.GetImageIndex(activeItem as IResource);
                // An embedded resource whose Value is null gets index 166 instead of its usual
                // icon.
                if (activeItem is IEmbeddedResource)
                {
                    IEmbeddedResource er = activeItem as IEmbeddedResource;
                    if (er != null && er.Value == null) { index = 166; }
                }
            }
            else if (activeItem is ITypeDeclaration) { index = IconHelper.GetImageIndex(activeItem as ITypeDeclaration); }
            else if (activeItem is ITypeReference)
            {
                // If the icon lookup for a type reference throws NullReferenceException, index 166
                // is used instead.
                try { index = IconHelper.GetImageIndex(activeItem as ITypeReference); }
                catch (NullReferenceException) { index = 166; }
            }

            return GetImageSourceForImageIndex(index);
        }

        /// <summary>
        /// The returned fraction is passed to Strimmer.Trim. Assemblies and modules get larger
        /// values than the 0.3 default, and methods get a much smaller one. A null item matches no
        /// test and gets 0.3.
        /// </summary>
        private static float GetEllipsisPositionFor(object activeItem)
        {
            if (activeItem is IAssembly) { return 0.8f; }
            if (activeItem is IAssemblyReference) { return 0.8f; }
            if (activeItem is IModule) { return 0.5f; }
            if (activeItem is IModuleReference) { return 0.5f; }
            if (activeItem is IMethodDeclaration) { return 0.05f; }
            if (activeItem is IMethodReference) { return 0.05f; }
            return 0.3f;
        }

        /// <summary>
        /// Resolves the identifier first. If it does not resolve, the null result makes the main
        /// overload fall back to the identifier's kind and text. The identifier must not be null.
        /// </summary>
        public static ITabModel CreateTabModel(IAssemblyManager assemblyManager, IXapManager xapManager, CodeIdentifier identifier)
        {
            return CreateTabModel(identifier.Resolve(assemblyManager, xapManager, null), identifier);
        }

        public static ITabModel CreateTabModel(object activeItem)
        {
            // Builds the tag from the object itself, so the tab can later be saved and resolved
            // again through that identifier.
            return CreateTabModel(activeItem, new CodeIdentifier(activeItem));
        }

        public static ITabModel CreateTabModel(object activeItem, CodeIdentifier identifier)
        {
            // With a null item, the icon and text come from the identifier, which then must not be
            // null. The header text is passed to Strimmer.Trim with 40 and the kind's fraction. In
            // every case the identifier becomes the tag that the tooltip provider and the
            // persistence manager read back.
            return new DefaultTabModel(
                    (activeItem == null) ? GetImageSourceFor(identifier) : GetImageSourceFor(activeItem),
                    Strimmer.Trim((activeItem == null) ? identifier.Identifier : activeItem.ToString(), 40, GetEllipsisPositionFor(activeItem)),
                    identifier);
        }
    }
}
