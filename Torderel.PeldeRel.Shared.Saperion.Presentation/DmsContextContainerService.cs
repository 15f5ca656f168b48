/*
 * Reads and deletes the application context stored as the "DvApplicationContext" property on the
 * document behind a mask. The public methods take the mask as an untyped object and turn it into a
 * native IMask with the inherited ToNative. They then hand it to private methods that open the
 * mask's document inside a using block. Reading deserializes the property text through the
 * IContextContainerSerializer service and returns null when the property is empty; deleting
 * removes the property. Reading throws for a non-mask or a missing document, while deleting only
 * records these cases.
 */
using System;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Interfaces.Recorder;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.PeldeRel.Shared.Saperion.LowLevel.Api;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation
{
    [DmsService(typeof(IDmsContextContainerService))]
    public sealed class DmsContextContainerService : MaskBaseService, IDmsContextContainerService
    {
        #region IDmsContextContainerService
        /// <summary>
        /// Throws ArgumentNullException for null and DmsPresentationException when the object
        /// cannot be turned into an IMask; otherwise it returns the deserialized container, or null
        /// when none is stored.
        /// </summary>
        public IContextContainer GetContextContainerBasedOnMask(object saperionMask)
        {
            if (saperionMask == null)
            {
                throw new ArgumentNullException(nameof(saperionMask), "NO mask given!");
            }

            IContextContainer contextContainer;
            using (IRecorderScope scope = DmsRecorder.RecordScope(Reasons.Information, OpCodes.ContextContainerServiceModule.GetContextContainerBasedOnMask))
            {
                // ToNative is given the concrete Mask type, and a null result is taken to mean the
                // object is not a mask.
                IMask nativeMask = ToNative<IMask>(typeof(Mask), saperionMask);
                if (nativeMask != null)
                {
                    contextContainer = GetContextContainer(nativeMask);
                }
                else
                {
                    DmsRecorder.RecordError(OpCodes.ContextContainerServiceModule.GetContextContainerBasedOnMask, "NOT an IMask");
                    throw new DmsPresentationException("NOT an IMask");
                }
                // Records only whether a container came back, not its content.
                scope.SetScopeReturnValue(contextContainer == null ? "<null>" : "OK");
            }
            return contextContainer;
        }

        /// <summary>
        /// Unlike the read path, an object that is not a mask is only recorded as an error, and the
        /// call returns normally.
        /// </summary>
        public void DeleteContextContainerBasedOnMask(object saperionMask)
        {
            if (saperionMask == null)
            {
                throw new ArgumentNullException(nameof(saperionMask), "NO mask given!");
            }

            IMask nativeMask = ToNative<IMask>(typeof(Mask), saperionMask);
            if (nativeMask != null)
            {
                DeleteContextContainer(nativeMask);
            }
            else
            {
                DmsRecorder.RecordError(OpCodes.ContextContainerServiceModule.DeleteContextContainerBasedOnMask, "NOT an IMask");
            }
        }
        #endregion IDmsContextContainerService

        #region Private
        private IContextContainer GetContextContainer(IMask nativeMask)
        {
            IContextContainer contextContainer = null;
            if (nativeMask == null)
            {
                throw new ArgumentNullException(nameof(nativeMask), "NO native-mask given");
            }

            using (IRecorderScope scope = DmsRecorder.RecordScope(Reasons.Information, OpCodes.ContextContainerServiceModule.GetContextContainer))
            {
                // The document obtained from the mask is disposed when this block ends, also when
                // an exception leaves it.
                using (IDocument nativeDocument = nativeMask.Document)
                {
                    if (nativeDocument != null)
                    {
                        try
                        {
                            // The stored context is serialized text; an empty or missing value
                            // means no container was set, and the method returns null.
                            string serializedContainer = nativeDocument.GetProperty("DvApplicationContext");
                            if (!string.IsNullOrEmpty(serializedContainer))
                            {
                                // Records the full serialized text in the scope.
                                scope.RecordInformation(serializedContainer);
                                // The serializer is looked up on every call; the exception for a
                                // missing serializer is thrown inside the try, so it also passes
                                // through the catch below.
                                IContextContainerSerializer service = DmsServiceProvider.GetService<IContextContainerSerializer>();
                                if (service != null)
                                {
                                    contextContainer = service.Deserialize<IContextContainer>(serializedContainer);
                                }
                                else
                                {
                                    DmsRecorder.RecordError(OpCodes.ContextContainerServiceModule.GetContextContainer, "context-container-serializer-service is <null>");
                                    throw new DmsPresentationException("context-container-serializer-service is <null>");
                                }
                            }
                            else
                            {
                                scope.RecordInformation("NO context-container set!");
                            }
                        } //try
                        catch (Exception ex)
                        {
                            DmsRecorder.RecordError(OpCodes.ContextContainerServiceModule.GetContextContainer, ex);
                            // Exceptions for which IsSystemException holds are rethrown unchanged;
                            // every other exception is wrapped in a DmsPresentationException that
                            // keeps the original as its inner exception.
                            if (ex.IsSystemException())
                            {
                                throw;
                            }
                            throw new DmsPresentationException("Error getting context-container", ex);
                        } //catch
                    }
                    else
                    {
                        DmsRecorder.RecordError(OpCodes.ContextContainerServiceModule.GetContextContainer, "NO mask-document!");
                        throw new DmsPresentationException("NO mask-document!");
                    }
                }
                scope.SetScopeReturnValue(contextContainer == null ? "<null>" : "OK");
            }

            return contextContainer;
        }

        /// <summary>
        /// Removes the property from the mask's document; failures, including a missing document,
        /// are recorded and swallowed, so callers never see an error.
        /// </summary>
        private void DeleteContextContainer(IMask nativeMask)
        {
            if (nativeMask == null)
            {
                throw new ArgumentNullException(nameof(nativeMask), "NO native-mask given");
            }

            using (IDocument nativeDocument = nativeMask.Document)
            {
                if (nativeDocument != null)
                {
                    try
                    {
                        nativeDocument.RemoveProperty("DvApplicationContext");
                    } //try
                    catch (Exception ex)
                    {
                        DmsRecorder.RecordError(OpCodes.ContextContainerServiceModule.DeleteContextContainer, ex);
                    } //catch
                }
                else
                {
                    DmsRecorder.RecordError(OpCodes.ContextContainerServiceModule.DeleteContextContainer, "NO mask-document!");
                }
            }
        }
        #endregion Private
    }
}
