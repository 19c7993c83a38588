using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;

using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal class ReferenceAttribute
	{
		private ImageToken m_syntaxParser;
		private BitmapAttribute m_parser;
		private PdfSecurityHandler m_securityHandler;
		private string m_pdfVersion;

		// offset of xref stream
		private long m_xRefStreamOffset;

		private bool m_documentTrailerLoaded;

		private List<PdfCosStream> m_trailers;
		private HashSet<long> m_parsedXrefOffsets = new HashSet<long>();
		private PluginManager m_catalog;

		private PdfCosDictionary m_ocProperties;

		private PdfCosDictionaryContainer m_pdfDocInfo;

		private ToolboxEditor[] m_objectsTable;
		private List<PdfCosObject> m_pageTreeInconsistentNodes;
		private List<long> m_pageTreeInconsistentNodesObjNumbers;

		private int m_numberOfPages = 0;

		private byte[] m_buffer = new byte[1024 * 1024];

		internal ReferenceAttribute(Stream stream)
		{
			this.m_syntaxParser = new ImageToken(stream);
			this.m_parser = new BitmapAttribute(this.m_syntaxParser);
			this.m_trailers = new List<PdfCosStream>();
			this.m_pageTreeInconsistentNodes = new List<PdfCosObject>();
			this.m_pageTreeInconsistentNodesObjNumbers = new List<long>();
		}

		internal void LoadSecurityHandler(string userPassword)
		{
			this.m_securityHandler = new WindowSerializer();
			if (this.m_trailers[0]["/Encrypt"] is ProjectAttribute encryptDictRef)
			{
				// start to load objects
				PdfCosDictionaryContainer encryptionDictionary = this.LoadObject(encryptDictRef, this.m_securityHandler) as PdfCosDictionaryContainer;
				if (encryptionDictionary != null)
				{
					// required to decrypt strings and streams
					this.ResolveReferences(encryptionDictionary, false);
					byte[] fileTrailerID = null;
					if (this.m_trailers[0]["/ID"] is PdfCosArray trailerIDArray)
					{
						fileTrailerID = (trailerIDArray[0] as PdfCosString).BinaryValue;
					}

					this.m_securityHandler = PdfStandardSecurityHandler.CreateSecurityHandler(encryptionDictionary, fileTrailerID, userPassword);
					this.m_parser.SecurityHandler = this.m_securityHandler;
				}
			}
		}

		internal bool CheckPassword(string password, int passwordType)
		{
			bool res = true;
			this.m_securityHandler = new WindowSerializer();
			if (this.m_trailers[0]["/Encrypt"] is ProjectAttribute encryptDictRef)
			{
				// start to load objects
				PdfCosDictionaryContainer encryptionDictionary = this.LoadObject(encryptDictRef, this.m_securityHandler) as PdfCosDictionaryContainer;
				if (encryptionDictionary != null)
				{
					// required to decrypt strings and streams
					this.ResolveReferences(encryptionDictionary, false);
					byte[] fileTrailerID = ((this.m_trailers[0]["/ID"] as PdfCosArray)[0] as PdfCosString).BinaryValue;

					byte[] ownerPasswordEntry;
					byte[] userPasswordEntry;
					byte[] encryptionKey;
					byte[] permissionEntry;
					byte[] encryptionDictionaryID;
					this.m_securityHandler = PdfStandardSecurityHandler.ProcessEncryptionDictionary(encryptionDictionary, fileTrailerID, password, out ownerPasswordEntry, out userPasswordEntry, out encryptionKey, out permissionEntry, out encryptionDictionaryID);
					switch (passwordType)
					{
						case 1:
							res = (this.m_securityHandler as PdfStandardSecurityHandler).ValidateUserPassword(ownerPasswordEntry, userPasswordEntry);
							break;
						case 2:
							res = (this.m_securityHandler as PdfStandardSecurityHandler).ValidateOwnerPassword(ownerPasswordEntry, userPasswordEntry);
							break;
					}
				}
			}

			return res;
		}

		internal void LoadCatalog()
		{
			if (!(this.m_trailers[0][PdfNames.Root] is ProjectAttribute catalogRef))
			{
				// per PDF spec Root entry is always required in file trailer
				throw new PdfInvalidDataException("Root entry is missing in file trailer.");
			}

			if (!(this.LoadObject(catalogRef, this.m_securityHandler) is PdfCosDictionaryContainer catalog))
			{
				throw new PdfInvalidDataException("Root object is missing in Pdf file.");
			}
			this.m_catalog = new PluginManager(catalog);
			this.m_catalog.ViewTextFile = catalog.ViewTextFile;
			this.m_catalog.OriginalObjectNumber = catalog.ViewTextFile;
			// save deep parsed catalog in object table
			this.m_objectsTable[catalog.ViewTextFile].CosObject = this.m_catalog;
		}

		internal void LoadOCProperties()
		{
			this.m_ocProperties = this.m_catalog[PdfNames.OCProperties] as PdfCosDictionary;

			if (this.m_ocProperties == null)
			{
				if (this.m_catalog[PdfNames.OCProperties] is ProjectAttribute ocPropertiesRef)
				{
					this.m_ocProperties = this.LoadObject(ocPropertiesRef, this.m_securityHandler) as PdfCosDictionary;
				}
			}

			if (this.m_ocProperties != null)
			{
				PdfCosDictionary ocDefaultContainer = this.m_ocProperties[PdfNames.D] as PdfCosDictionary;
				if (ocDefaultContainer == null)
				{
					if (this.m_ocProperties[PdfNames.D] is ProjectAttribute ocDefaultRef)
					{
						ocDefaultContainer = this.LoadObject(ocDefaultRef, this.m_securityHandler) as PdfCosDictionary;
						if (ocDefaultContainer != null)
						{
							this.m_ocProperties[PdfNames.D] = ocDefaultContainer;
						}
					}
				}

				if (ocDefaultContainer != null)
				{
					PdfCosArray onContainer = ocDefaultContainer[PdfNames.ON] as PdfCosArray;
					if (onContainer == null)
					{
						if (ocDefaultContainer[PdfNames.ON] is ProjectAttribute onRef)
						{
							onContainer = this.LoadObject(onRef, this.m_securityHandler) as PdfCosArray;
							if (onContainer != null)
							{
								ocDefaultContainer[PdfNames.ON] = onContainer;
							}
						}
					}

					PdfCosArray offContainer = ocDefaultContainer[PdfNames.OFF] as PdfCosArray;
					if (offContainer == null)
					{
						if (ocDefaultContainer[PdfNames.OFF] is ProjectAttribute offRef)
						{
							offContainer = this.LoadObject(offRef, this.m_securityHandler) as PdfCosArray;
							if (offContainer != null)
							{
								ocDefaultContainer[PdfNames.OFF] = offContainer;
							}
						}
					}

					PdfCosArray lockedContainer = ocDefaultContainer[PdfNames.Locked] as PdfCosArray;
					if (lockedContainer == null)
					{
						if (ocDefaultContainer[PdfNames.Locked] is ProjectAttribute lockedRef)
						{
							lockedContainer = this.LoadObject(lockedRef, this.m_securityHandler) as PdfCosArray;
							if (lockedContainer != null)
							{
								ocDefaultContainer[PdfNames.Locked] = lockedContainer;
							}
						}
					}
				}
			}
		}

		internal void LoadDocumentInfo()
		{
			if (this.m_trailers[0][PdfNames.Info] is ProjectAttribute docInfoRef)
			{
				this.m_pdfDocInfo = this.LoadObject(docInfoRef, this.m_securityHandler) as PdfCosDictionaryContainer;
			}
		}

		internal void RepairPages()
		{
			PdfCosDictionary pages = this.m_catalog[PdfNames.Pages] as PdfCosDictionary;
			this.ResolveMismatchedKids(pages);

			this.m_pageTreeInconsistentNodes.Clear();
			// setting flags will modify original pages
			this.RepairPageTree(pages);
		}

		internal PdfCosDictionary LoadPages()
		{
            if (!(this.m_catalog[PdfNames.Pages] is ProjectAttribute pagesRef))
            {
                throw new PdfInvalidDataException("Pages entry is missing in document catalog.");
            }

            PdfCosDictionaryContainer pages = null;
            PdfCosObject pagesObject = this.LoadObject(pagesRef, this.m_securityHandler);
            if (pagesObject == null || pagesObject.Type != PdfCosObjectType.Dictionary && pagesObject.Type != PdfCosObjectType.Cos)
            {
                throw new PdfInvalidDataException("Pages object is missing in Pdf file.");
            }
            if (pagesObject.Type == PdfCosObjectType.Dictionary)
            {
                pages = new PdfCosDictionaryContainer(pagesObject as PdfCosDictionary);
                pages.ViewTextFile = pagesRef.ObjectNumber;
                pages.OriginalObjectNumber = pagesRef.ObjectNumber;
            }
            else
            {
                pages = pagesObject as PdfCosDictionaryContainer;
            }

			this.m_catalog[PdfNames.Pages] = pages;

			if (pages[PdfNames.Count] != null)
			{
				if (pages[PdfNames.Count].Type == PdfCosObjectType.IndirectReference)
				{
					PdfCosObject count = this.LoadObject(pages[PdfNames.Count] as ProjectAttribute, this.m_securityHandler);
					pages[PdfNames.Count] = count;
				}
			}

			this.m_numberOfPages = pages.GetKeyValueAsInt("/Count", 0);
			return pages;
		}

		/// <summary>
		/// Page tree leaf nodes(Pages) may contain references to missing pages and have invalid Kids or Count entries
		/// This methods resolves the kid references of nodes whose Kids length differs from Count.
		/// This method also sets visiting flags to keep track of visited nodes to prevent infinite looping.
		/// </summary>
		private void ResolveMismatchedKids(PdfCosDictionary node)
		{
			// Visited flag is used to prevent infinite loops if Kids array refers back to one of parent nodes.
			if (node["/Visited"] != null)
			{
				return;
			}

			// set visited flag
			node["/Visited"] = PdfCosNull.OpenActivity;

			PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
			if (kids == null)
			{
				// in some PDF (XFA Form test Form_XFA_Filled.pdf) kids array is referenced by indirect object
                if (node[PdfNames.Kids] is ProjectAttribute kidsRef)
                {
                    kids = this.LoadObject(kidsRef, this.m_securityHandler) as PdfCosArray;
                }
            }

			int count = node.GetKeyValueAsInt("/Count", 0);
			if (kids != null)
			{
				// if there are less pages than Count property, data is corrupted and Count needs to be corrected.
				if (kids.Length != count)
				{
					for (int i = 0; i < kids.Length; i++)
					{
						if (kids[i] is ProjectAttribute kidRef)
						{
							PdfCosObject pageKid = this.LoadObject(kidRef, this.m_securityHandler);

							if (pageKid != null)
							{
								kids[i] = pageKid;
								this.ResolveMismatchedKids(pageKid as PdfCosDictionaryContainer);
							}
						}
					}

					kids.IsModified = false;
				}
				else
				{
					for (int i = 0; i < kids.Length; i++)
					{
						m_pageTreeInconsistentNodes.Add(kids[i]);
					}
				}
			}

			// remove visited flag
			node.Remove("/Visited");
			node.IsModified = false;
		}

		private void RepairPageTree(PdfCosDictionary node)
		{
			// Visited flag is used to prevent infinite loops if Kids array refers back to one of parent nodes.
			if (node["/Visited"] != null)
			{
				return;
			}

			// set visited flag
			node["/Visited"] = PdfCosNull.OpenActivity;

			PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
			if (kids == null)
			{
				// in some PDF (XFA Form test Form_XFA_Filled.pdf) kids array is referenced by indirect object
                if (node[PdfNames.Kids] is ProjectAttribute kidsRef)
                {
                    kids = this.LoadObject(kidsRef, this.m_securityHandler) as PdfCosArray;
                }
            }

			// replace parent reference in leaf node (Page Object)
			if (node[PdfNames.Parent] is ProjectAttribute parentRef)
			{
				node[PdfNames.Parent] = this.LoadObject(parentRef, this.m_securityHandler);
			}

			// leaf designators (Page Objects) don't have Kids array
			if (kids != null)
			{
				for (int i = 0; i < kids.Length; i++)
				{
					PdfCosDictionary pageOrPagesDict = kids[i] as PdfCosDictionary;
					if (pageOrPagesDict == null)
					{
						if (kids[i] is ProjectAttribute objRef)
						{
							pageOrPagesDict = this.LoadObject(objRef, this.m_securityHandler) as PdfCosDictionary;
						}
					}

					// recursively call to check if node is valid
					if (pageOrPagesDict != null)
					{
						kids[i] = pageOrPagesDict;
						this.RepairPageTree(pageOrPagesDict as PdfCosDictionaryContainer);
					}
					else // invalid kid, invalid kid object is not found
					{
						kids.RemoveAt(i);
						i--;

						// walk up the tree an decrement Count property
						PdfCosDictionary dict = node;
						PdfCosDictionary currentDict = node;
						while (dict != null)
						{
							int count = dict.GetKeyValueAsInt(PdfNames.Count, 0);
							if (count != 0)
							{
								count--;
								dict[PdfNames.Count] = new PdfCosNumber(count);
							}
							currentDict = dict[PdfNames.Parent] as PdfCosDictionary;
							if (currentDict == null)
							{
								if (dict[PdfNames.Parent] is ProjectAttribute parentNodeRef)
								{
									currentDict = this.LoadObject(parentNodeRef, this.m_securityHandler) as PdfCosDictionary;
								}
							}

							dict = currentDict;
						}
					}
				}

				kids.IsModified = false;
			}
			else
			{
				// collect pages with invalid references
				this.m_pageTreeInconsistentNodes.Add(node);
				this.m_pageTreeInconsistentNodesObjNumbers.Add((node as PdfCosDictionaryContainer).OriginalObjectNumber);
			}

			// remove visited flag
			node.Remove("/Visited");
			node.IsModified = false;
		}

		internal void ResolvePageTree()
		{
			PdfCosDictionary pages = this.m_catalog[PdfNames.Pages] as PdfCosDictionary;
			this.ResolvePageTree(pages);
		}

		private void ResolvePageTree(PdfCosDictionary node)
		{
			// Visited flag is used check nodes.
			if (node["/Visited"] != null)
			{
				return;
			}

			// set visited flag
			node["/Visited"] = PdfCosNull.OpenActivity;

			PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
			if (kids == null)
			{
				// in some PDF (XFA Form test Form_XFA_Filled.pdf) kids array is referenced by indirect object
                if (node[PdfNames.Kids] is ProjectAttribute kidsRef)
                {
                    kids = this.LoadObject(kidsRef, this.m_securityHandler) as PdfCosArray;
                }
            }

			// leaf designators (Page Objects) don't have Kids array
			if (kids != null)
			{
				for (int i = 0; i < kids.Length; i++)
				{
					PdfCosDictionary pageOrPagesDict = kids[i] as PdfCosDictionary;
					if (pageOrPagesDict == null)
					{
						// it is 'Lazy Loading' of dictionaries in array,
						// if dictionary is not pre-loaded the it will be a indirect object reference.
						// We need to lazy load it when it is required.
						if (kids[i] is ProjectAttribute objRef)
						{
							pageOrPagesDict = this.LoadObject(objRef, this.m_securityHandler) as PdfCosDictionary;
						}
					}

					// recursively call to check if node is valid
					if (pageOrPagesDict != null)
					{
						kids[i] = pageOrPagesDict;
						this.RepairPageTree(pageOrPagesDict as PdfCosDictionaryContainer);
					}
				}

				kids.IsModified = false;
			}
			else
			{
				// collect pages with invalid references
				// add it to the list to remove brocken links
				this.m_pageTreeInconsistentNodesObjNumbers.Add((node as PdfCosDictionaryContainer).OriginalObjectNumber);
			}

			// remove visited flag
			node.Remove("/Visited");
			node.IsModified = false;
		}

		internal void LoadAllObjects()
		{
			// pre-load all objects
			for (int i = 0; i < this.m_objectsTable.Length; i++)
			{
				if (this.m_objectsTable[i] != null)
				{
					if (this.m_objectsTable[i].CosObject == null)
					{
						switch (this.m_objectsTable[i].ObjectType)
						{
							case 'n': //inUse
								{
									long pos = this.m_syntaxParser.Seek((long)this.m_objectsTable[i].Position, SeekOrigin.Begin);

									this.m_objectsTable[i].CosObject = this.m_parser.ParseIndirectObject(this.m_buffer);

									if (this.m_objectsTable[i].CosObject is PdfCosStream stream && stream.DataOffset > 0)
									{
                                        // do not read the same stream twice
                                        if (stream.InternalStream == null)
                                        {
                                            if (stream[PdfNames.Length] is ProjectAttribute lengthRef)
                                            {
                                                PdfCosNumber length = this.LoadObject(lengthRef, this.m_securityHandler) as PdfCosNumber;
                                                if (length == null)
                                                {
                                                    // length object is missing, estimate it from the image size
                                                    int width = stream.GetKeyValueAsInt(PdfNames.Width, 0);
                                                    int height = stream.GetKeyValueAsInt(PdfNames.Height, 0);
                                                    length = new PdfCosNumber(width * height * 3);
                                                }

                                                long posAfterParse = this.m_syntaxParser.Seek(stream.DataOffset, SeekOrigin.Begin);
                                                stream.InternalStream = this.m_parser.ReadStreamData((int)length.Value, (int)stream.ViewTextFile, (int)stream.GenerationNumber, PdfStandardSecurityHandler.ForStream(this.m_securityHandler, stream), this.m_buffer);
                                            }
                                        }
                                    }
								}
								break;
							case 'o': //packed in object stream
								{
									ProjectAttribute objStmRef = new ProjectAttribute((int)this.m_objectsTable[i].Position, 0);
									// parse all objects
									PdfCosStream objectStream = this.LoadObject(objStmRef, this.m_securityHandler) as PdfCosStream;
									this.LoadObjectStream(objectStream, i);
								}
								break;
							case 'f': //free, set to null object
								this.m_objectsTable[i].CosObject = PdfCosNull.OpenActivity;
								break;
						}
					}
				}
			}
		}

		internal void LoadCatalogEntry(string name)
		{
			// search any resource dir in /Names dictionary
			PdfCosDictionary node = this.m_catalog;
			PdfCosObject nameEntry = node[name];
			if (nameEntry == null)
			{
				// if no entry find names directory
				PdfCosDictionary namesDict = this.m_catalog[PdfNames.Names] as PdfCosDictionary;
				if (namesDict == null)
				{
                    if (this.m_catalog[PdfNames.Names] is ProjectAttribute namesRef)
                    {
                        namesDict = this.LoadObject(namesRef, this.m_securityHandler) as PdfCosDictionary;
                        if (namesDict != null)
                        {
                            this.m_catalog[PdfNames.Names] = namesDict;
                        }
                    }
                }

                if (namesDict != null)
				{
					node = namesDict;
					nameEntry = node[name];
				}
			}

			// process it
			if (nameEntry != null)
			{
				if (nameEntry.Type == PdfCosObjectType.IndirectReference)
				{
					nameEntry = this.LoadObject(nameEntry as ProjectAttribute, this.m_securityHandler);
				}
			}

			if (nameEntry != null)
			{
				node[name] = nameEntry;

				// search for indirect reference objects in documen message chain
				if (nameEntry.Type == PdfCosObjectType.Cos || nameEntry.Type == PdfCosObjectType.Dictionary || nameEntry.Type == PdfCosObjectType.Array)
				{
					this.ResolveReferences(nameEntry);
				}
			}
		}

		internal PdfCosDictionary LoadOutlines()
		{
			// make sure Pages Refs are resolved before to check if resources are found
			this.ResolveMismatchedKids(this.m_catalog[PdfNames.Pages] as PdfCosDictionary);

			// now process Outline
			PdfCosDictionary items = this.m_catalog[PdfNames.Outlines] as PdfCosDictionary;
			if (items == null)
			{
				if (this.m_catalog[PdfNames.Outlines] is ProjectAttribute outlineRef)
				{
					items = this.LoadObject(outlineRef, this.m_securityHandler) as PdfCosDictionary;
				}
			}

			if (items != null)
			{
				// make sure page references in outlines are resolved before result vie looks for page
				this.ResolveReferences(items, true);
			}

			return items;
		}

		internal void LoadJavaScript()
		{
			// now process JavaScript here.
			PdfCosDictionary names = this.m_catalog[PdfNames.Names] as PdfCosDictionary;
			if (names == null)
			{
                if (this.m_catalog[PdfNames.Names] is ProjectAttribute namesRef)
                {
                    names = this.LoadObject(namesRef, this.m_securityHandler) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.m_catalog[PdfNames.Names] = names;
                    }
                }
            }

			if (names != null)
			{
				PdfCosDictionary jsDict = names[PdfNames.JavaScript] as PdfCosDictionary;
				if (jsDict == null)
				{
					// in some PDF (XFA Form test Form_XFA_Filled.pdf) js dictionary is referenced by indirect object
                    if (names[PdfNames.JavaScript] is ProjectAttribute jsDictRef)
                    {
                        jsDict = this.LoadObject(jsDictRef, this.m_securityHandler) as PdfCosDictionary;
                    }
                }

                if (jsDict != null)
				{
					// store pre-loaded object. this object is already registered in xref table when it was pre-loaded.
					names[PdfNames.JavaScript] = jsDict;
					this.ResolveReferences(jsDict, true);
				}
			}
		}

		internal void LoadEmbeddedFiles()
		{
			PdfCosDictionary names = this.m_catalog[PdfNames.Names] as PdfCosDictionary;
			if (names == null)
			{
                if (this.m_catalog[PdfNames.Names] is ProjectAttribute namesRef)
                {
                    names = this.LoadObject(namesRef, this.m_securityHandler) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.m_catalog[PdfNames.Names] = names;
                    }
                }
            }

			if (names != null)
			{
				PdfCosDictionary attacmentDict = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
				if (attacmentDict == null)
				{
                    if (names[PdfNames.EmbeddedFiles] is ProjectAttribute attacmentDictRef)
                    {
                        attacmentDict = this.LoadObject(attacmentDictRef, this.m_securityHandler) as PdfCosDictionary;
                    }
                }

                if (attacmentDict != null)
				{
					// store pre-loaded object. this object is already registered in xref table when it was pre-loaded.
					names[PdfNames.EmbeddedFiles] = attacmentDict;
					this.ResolveReferences(attacmentDict, true);
				}
			}
		}

		internal void LoadDests()
		{
			PdfCosDictionary names = this.m_catalog[PdfNames.Names] as PdfCosDictionary;
			if (names == null)
			{
                if (this.m_catalog[PdfNames.Names] is ProjectAttribute namesRef)
                {
                    names = this.LoadObject(namesRef, this.m_securityHandler) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.m_catalog[PdfNames.Names] = names;
                    }
                }
            }

			if (names != null)
			{
				PdfCosDictionary destsDict = names[PdfNames.Dests] as PdfCosDictionary;
				if (destsDict == null)
				{
					// also process dictionary. may be a indirect dictionary
                    if (names[PdfNames.Dests] is ProjectAttribute destsDctRef)
                    {
                        destsDict = this.LoadObject(destsDctRef, this.m_securityHandler) as PdfCosDictionary;
                    }
                }

                if (destsDict != null)
				{
					// store pre-loaded object. this object is already registered in xref table when it was pre-loaded.
					names[PdfNames.Dests] = destsDict;
					// dictionary may have nested dictionaries or annotaions
					this.ResolveReferences(destsDict, true);
				}
			}
		}

		internal PdfCosDictionary ResolvePage(int pageNumber, bool keepGlobalAnnotationsInitialState, bool fullyResolved)
		{
			if (pageNumber < 0 || pageNumber >= this.m_numberOfPages)
			{
				throw new System.ArgumentOutOfRangeException("pageNumber");
			}

			PdfCosDictionary pageDict = this.FindPage(pageNumber);

			// Most of properties are inherited (to mimimize page info).
			// It is much easier to collect inherited properties once here then each time we need them.
			foreach (string key in pageDict.Keys)
			{
				if (key == "/Annots")
				{
					if (keepGlobalAnnotationsInitialState)
					{
						this.ResolveReferences(pageDict[PdfNames.Annots], false);
					}

					continue;
				}

				if (key == "/Contents")
				{
					if (fullyResolved)
					{
						PdfCosObject contents = pageDict[PdfNames.Contents];
						if (contents.Type == PdfCosObjectType.IndirectReference)
						{
							// IMPORTANT: this is issue in MS Word generated PDF
							ProjectAttribute refContents = contents as ProjectAttribute;
							long objNumber = refContents.ObjectNumber;
							contents = this.LoadObject(refContents, this.m_securityHandler);
							if (contents.Type == PdfCosObjectType.Cos)
							{
								// reset parsed flag on xref table and store refrence
								this.m_objectsTable[objNumber].CosObject = null;
								PdfCosArray contentsArray = new PdfCosArray();
								contentsArray.Add(refContents);
                                pageDict[PdfNames.Contents] = contentsArray;
							}
						}
					}

					continue;
				}

				if (key == "/Resources")
				{
					PdfCosObject resources = pageDict[PdfNames.Resources];
					if (resources.Type == PdfCosObjectType.IndirectReference)
					{
						resources = this.LoadObject(resources as ProjectAttribute, this.m_securityHandler);
					}

					if (resources != null)
					{
                        pageDict[PdfNames.Resources] = resources;

						// page dictionary bay contain lazy references to resource objects inside resources.
						// For apps it is more convenient to work with PDF if these references are resolved.
						// It requires memory but with should save from re-parsing objects,
						// increased usual memory print in 100..200k per page
						PdfCosDictionary resourcesDict = resources as PdfCosDictionary;

						if (resourcesDict[PdfNames.Font] is ProjectAttribute fontRef)
						{
							resourcesDict[PdfNames.Font] = this.LoadObject(fontRef, this.m_securityHandler);
						}

						if (resourcesDict[PdfNames.XObject] is ProjectAttribute xObjectRef)
						{
							resourcesDict[PdfNames.XObject] = this.LoadObject(xObjectRef, this.m_securityHandler);
						}

						if (resourcesDict[PdfNames.ColorSpace] is ProjectAttribute colorSpaceRef)
						{
							resourcesDict[PdfNames.ColorSpace] = this.LoadObject(colorSpaceRef, this.m_securityHandler);
						}

						if (resourcesDict[PdfNames.Pattern] is ProjectAttribute patternRef)
						{
							resourcesDict[PdfNames.Pattern] = this.LoadObject(patternRef, this.m_securityHandler);
						}

						if (resourcesDict[PdfNames.Shading] is ProjectAttribute shadingRef)
						{
							resourcesDict[PdfNames.Shading] = this.LoadObject(shadingRef, this.m_securityHandler);
						}

						if (resourcesDict[PdfNames.Properties] is ProjectAttribute propertiesRef)
						{
							resourcesDict[PdfNames.Properties] = this.LoadObject(propertiesRef, this.m_securityHandler);
						}

						resourcesDict.IsModified = false;
					}

					continue;
				}

				// need this here because we have memory print in 100k per page / memorry is cached
				PdfCosObject pageObject = pageDict[key];
				if (pageObject.Type == PdfCosObjectType.IndirectReference)
				{
					pageObject = this.LoadObject(pageObject as ProjectAttribute, this.m_securityHandler);
                    pageDict[key] = pageObject;
				}
			}

			pageDict.IsModified = false;
			return pageDict;
		}

		internal PdfCosDictionary LoadPage(int pageNumber, bool deepClone, bool fullyResolved)
		{
			if (pageNumber < 0 || pageNumber >= this.m_numberOfPages)
			{
				throw new System.ArgumentOutOfRangeException("pageNumber");
			}

			// if we deep clone we should also use clone of objects table, because we may modify object in this table.
			ToolboxEditor[] crossReferenceTable = this.m_objectsTable;
			if (deepClone && !fullyResolved)
			{
				// create a copy of parsed objects 
				ToolboxEditor[] cloneCrefTable = new ToolboxEditor[this.m_objectsTable.Length];
				for (int i = 0; i < cloneCrefTable.Length; i++)
				{
					if (this.m_objectsTable[i] != null)
					{
						cloneCrefTable[i] = new ToolboxEditor(this.m_objectsTable[i]);
					}
				}

				this.m_objectsTable = cloneCrefTable;
			}

			PdfCosDictionary page = this.FindPage(pageNumber);

			// make sure required page properties are resolved
			this.ResolveInheritedResources(page);

			if (deepClone)
			{
				// perform deep copy of object...
				long origObjectNumber = (page as PdfCosDictionaryContainer).OriginalObjectNumber;
				page = FunctionOptions.ClonePage(page) as PdfCosDictionary;
				(page as PdfCosDictionaryContainer).OriginalObjectNumber = origObjectNumber;
				this.ResolveReferences(page, true);
			}

			this.ResolveInheritedBox(page, PdfNames.MediaBox);
			this.ResolveInheritedBox(page, PdfNames.CropBox);
			this.ResolveInheritedBox(page, PdfNames.TrimBox);
			this.ResolveInheritedBox(page, PdfNames.BleedBox);
			this.ResolveInheritedBox(page, PdfNames.ArtBox);

			this.m_objectsTable = crossReferenceTable;
			return page;
		}

		// Even entries that are inherited by the page from its parent can be overriden to different value.
		// Look up the parent while searching for these entries. 
		private void ResolveInheritedBox(PdfCosDictionary dict, PdfCosName entryName)
		{
			if (dict[entryName] == null)
			{
				PdfCosArray mediaBox = null;
				if (dict[PdfNames.Parent] != null)
				{
					// if dict contains Parent link then process it.
					ProjectAttribute parentRef = dict[PdfNames.Parent] as ProjectAttribute;

					// loop until we find MediaBox
					while (parentRef != null)
					{
						// parent is necessary then object must be in table
						ToolboxEditor containerTableElement = this.m_objectsTable[parentRef.ObjectNumber];
						if (containerTableElement == null)
						{
							break;
						}

						// element may not be pre-loaded
						if (!(containerTableElement.CosObject is PdfCosDictionary parentDict))
						{
							break;
						}

						mediaBox = parentDict[entryName] as PdfCosArray;
						if (mediaBox != null)
						{
							break;
						}

						parentRef = parentDict[PdfNames.Parent] as ProjectAttribute;
					}

					PdfCosDictionary parent = dict[PdfNames.Parent] as PdfCosDictionary;
					while (parent != null)
					{
						mediaBox = parent[entryName] as PdfCosArray;
						if (mediaBox == null)
						{
							// try lazy reference 
							ProjectAttribute lazyRef = parent[entryName] as ProjectAttribute;
							if (lazyRef != null)
							{
								ToolboxEditor containerTableElement = this.m_objectsTable[lazyRef.ObjectNumber];
								if (containerTableElement == null)
								{
									// very odd, but try to workaround and break;
									break;
								}

								// Have seen some pages with lazily loaded array of 4 int.
								if (containerTableElement.CosObject == null)
								{
									containerTableElement.CosObject = this.LoadObject(lazyRef, this.m_securityHandler) as PdfCosArray;
								}

								mediaBox = containerTableElement.CosObject as PdfCosArray;
							}
						}

						if (mediaBox != null)
						{
							break;
						}

						parent = parent[PdfNames.Parent] as PdfCosDictionary;
					}
				}

				if (mediaBox != null)
				{
					// update object in dictionary
					dict[entryName] = mediaBox;
				}
			}
		}

		// Even entries that are inherited by the page from its parent can be overriden to different value.
		// Look up the parent while searching for these entries.
		private void ResolveInheritedResources(PdfCosDictionary dict)
		{
			if (dict[PdfNames.Resources] == null)
			{
				PdfCosDictionary resDict = null;
				if (dict[PdfNames.Parent] != null)
				{
					// if dict contains Parent link then process it.
					ProjectAttribute parentRef = dict[PdfNames.Parent] as ProjectAttribute;

					// loop until we find resources
					while (parentRef != null)
					{
						// parent is necessary then object must be in table
						ToolboxEditor containerTableElement = this.m_objectsTable[parentRef.ObjectNumber];
						if (containerTableElement == null)
						{
							break;
						}

						// element may not be pre-loaded
						if (!(containerTableElement.CosObject is PdfCosDictionary parentDict))
						{
							break;
						}

						resDict = parentDict[PdfNames.Resources] as PdfCosDictionary;
						if (resDict != null)
						{
							break;
						}

						parentRef = parentDict[PdfNames.Parent] as ProjectAttribute;
					}

					PdfCosDictionary parent = dict[PdfNames.Parent] as PdfCosDictionary;
					while (parent != null)
					{
						resDict = parent[PdfNames.Resources] as PdfCosDictionary;
						if (resDict != null)
						{
							break;
						}

						parent = parent[PdfNames.Parent] as PdfCosDictionary;
					}
				}

				if (resDict != null)
				{
					// should not be anny ref to resources
					dict[PdfNames.Resources] = resDict;
				}
			}
		}

		internal PdfCosDictionary LoadPageContent(int pageNumber)
		{
			if (pageNumber < 0 || pageNumber >= this.m_numberOfPages)
			{
				throw new System.ArgumentOutOfRangeException("pageNumber");
			}

			PdfCosDictionary page = this.FindPage(pageNumber);

			// make sure required page properties are resolved
			this.ResolveInheritedBox(page, PdfNames.MediaBox);
			this.ResolveInheritedBox(page, PdfNames.CropBox);

			PdfCosDictionary pageDictionary = new PdfCosDictionary();
			pageDictionary[PdfNames.MediaBox] = page[PdfNames.MediaBox];
			pageDictionary[PdfNames.CropBox] = page[PdfNames.CropBox];
			pageDictionary[PdfNames.Rotate] = page[PdfNames.Rotate];
			pageDictionary[PdfNames.Contents] = page[PdfNames.Contents];
			pageDictionary[PdfNames.Resources] = page[PdfNames.Resources];

			this.ResolveReferences(pageDictionary, true);

			// make sure required page properties are resolved
			this.ResolveInheritedBox(pageDictionary, PdfNames.MediaBox);
			this.ResolveInheritedBox(pageDictionary, PdfNames.CropBox);

			return pageDictionary;
		}

		internal BitmapAttribute Parser
		{
			get { return this.m_parser; }
		}

		internal PdfSecurityHandler SecurityHandler
		{
			get { return this.m_securityHandler; }
		}

		internal string HeaderVersion
		{
			get { return this.m_pdfVersion; }
		}

		internal long XRefOffset
		{
			get { return this.m_xRefStreamOffset; }
		}

		internal bool HasXRefStream
		{
			get { return this.m_documentTrailerLoaded; }
		}

		internal PluginManager Catalog
		{
			get { return this.m_catalog; }
		}

		internal PdfCosDictionary OCProperties
		{
			get { return this.m_ocProperties; }
		}

		internal PdfCosDictionaryContainer DocumentInfo
		{
			get { return this.m_pdfDocInfo; }
		}

		internal ToolboxEditor[] ObjectsTable
		{
			get { return this.m_objectsTable; }
		}

		internal List<PdfCosObject> PageTreeInconsistentNodes
		{
			get { return this.m_pageTreeInconsistentNodes; }
		}

		internal int PageCount
		{
			get { return this.m_numberOfPages; }
		}

		internal long ObjectCount
		{
			get { return this.m_objectsTable.Length; }
		}

		internal bool LoadXRef()
		{
			bool res = false;
			if (this.ReadHeader())
			{
				this.m_xRefStreamOffset = this.FindStartXRef();
				if (this.m_xRefStreamOffset > 0)
				{
					if (this.ReadXRefSections(this.m_buffer, this.m_xRefStreamOffset))
					{
						res = true;
						for (int i = 0; i < this.m_objectsTable.Length; i++)
						{
							if (this.m_objectsTable[i] != null && this.m_objectsTable[i].ObjectType == 'n')
							{
								if (this.m_objectsTable[i].Position >= 0
									&& this.m_objectsTable[i].Position < this.m_syntaxParser.Length)
								{
									continue;
								}

								res = false;
								break;
							}
						}
					}
				}
			}

			return res;
		}

		private void EnsureObjectsTableSize(long numberOfObjects)
		{
			if (this.m_objectsTable == null)
			{
				this.m_objectsTable = new ToolboxEditor[numberOfObjects];
			}
			else
			{
				if (numberOfObjects > this.m_objectsTable.Length)
				{
					ToolboxEditor[] objectsTableExpanded = new ToolboxEditor[numberOfObjects];
					Array.Copy(this.m_objectsTable, 0, objectsTableExpanded, 0, this.m_objectsTable.Length);

					this.m_objectsTable = objectsTableExpanded;
				}
			}
		}

		internal bool ReadHeader()
		{
			this.m_syntaxParser.Seek((long)0, SeekOrigin.Begin);
			this.m_syntaxParser.Read(this.m_buffer, 0, 1024);

			// position of "%PDF-"
			byte[] pdfMarker = { (byte)'%', (byte)'P', (byte)'D', (byte)'F', (byte)'-' };

			int markerPos = StubType.IndexOf(this.m_buffer, 0, pdfMarker);

			if (markerPos >= 0)
			{
				this.m_pdfVersion = NetworkToken.Instance.Decode(this.m_buffer, markerPos + 5, 3);
			}
            
			return markerPos >= 0;
		}

		/// <summary>
		/// Finds position of startxref in file.
		/// </summary>
		internal long FindStartXRef()
		{
			// allocate buffer if PDF file is very short.
			byte[] file1KBbuffer = new byte[4 * 1024];

			// trailer should be near the end of file
			long trailerPosition = -1;

			// set stream position 4KB before end of file.
			long pos = this.m_syntaxParser.Length < file1KBbuffer.Length ? 0 : this.m_syntaxParser.Length - file1KBbuffer.Length;
			long posAfterParse = this.m_syntaxParser.Seek(pos, SeekOrigin.Begin);

			int bytesRead = this.m_syntaxParser.Read(file1KBbuffer, 0, file1KBbuffer.Length);

			if (bytesRead > 0)
			{
				// we must find "startxref"
				byte[] startXRef1 = { (byte)'s', (byte)'t', (byte)'a', (byte)'r', (byte)'t', (byte)'x', (byte)'r', (byte)'e', (byte)'f' };

				for (int i = bytesRead - startXRef1.Length; i >= 0; i--)
				{
					if (StubType.BytesEqual(file1KBbuffer, i, startXRef1, 0, startXRef1.Length))
					{
						//  skip startxref over white space
						i += 9;
						for (; StubType.IsWhiteSpace(file1KBbuffer[i]) && (i < bytesRead); i++)
						{
						}

						// read value
						int readBufferPosition = i;
						for (; (file1KBbuffer[i] >= '0' && file1KBbuffer[i] <= '9') && (i < bytesRead); i++)
						{
						}

						trailerPosition = (long)ProjectTable.ParseNumber(file1KBbuffer, readBufferPosition, (i - readBufferPosition));
						break;
					}
				}
			}

			return trailerPosition;
		}

		/// <summary>
		/// Find all objects in trailers
		/// </summary>
		internal bool ReadXRefSections(byte[] parsingBuffer, long trailerOffset)
		{
			// a section that was already parsed is not parsed again
			if (!this.m_parsedXrefOffsets.Add(trailerOffset))
			{
				return true;
			}
			if (this.ReadXRefSection(parsingBuffer, trailerOffset))
			{
				// Get XRefStm property for it indirectly references XRef stream
				// where some object may be located (object streams)
				PdfCosStream trailer = this.m_trailers[this.m_trailers.Count - 1];
				long xRefStreamPosition = (long)trailer.GetKeyValueAsNumber("/XRefStm", -1);

				if (xRefStreamPosition > 0)
				{
					if (!this.ReadXRefSections(parsingBuffer, xRefStreamPosition))
					{
						// fail to find objects in xref stm
						return false;
					}
				}

				// try load xref in previous trailer
				long prevXrefOffset = (long)trailer.GetKeyValueAsNumber("/Prev", -1);

				if (prevXrefOffset > 0)
				{
					if (!this.ReadXRefSections(parsingBuffer, prevXrefOffset))
					{
						// try load xref table from previous section, if error return false
						return false;
					}
				}

				return true;
			}

			return false;
		}

		internal bool ReadXRefSection(byte[] parsingBuffer, long trailerOffset)
		{
			bool res = false;
			long posAfterParse = this.m_syntaxParser.Seek(trailerOffset, SeekOrigin.Begin);

			// read first none white-space character
			int firstByte = this.m_syntaxParser.ReadByte();
			while (StubType.IsWhiteSpace(firstByte))
			{
				firstByte = this.m_syntaxParser.ReadByte();
			}

			// restore position, we need it!
			posAfterParse = this.m_syntaxParser.Seek(-1, SeekOrigin.Current);

			if (firstByte == 'x') // parse cross reference section
			{
				res = this.ReadXRefTable(parsingBuffer);
			}
			else if (firstByte >= '0' && firstByte <= '9') //parse cross reference stream
			{
				res = this.ReadXRefStream(parsingBuffer);
			}

			return res;
		}

		private bool ReadXRefTable(byte[] parsingBuffer)
		{
			byte[] xrefToken = { (byte)'x', (byte)'r', (byte)'e', (byte)'f' };

			// skip "xref" token
			int bufferedBytes = this.m_syntaxParser.ReadLine(parsingBuffer);

			// it should start with xref token, otherwise it is error
			if (StubType.IndexOf(parsingBuffer, 0, xrefToken) == -1)
			{
				return false;
			}

			int bytesRead;
			DatabaseTree result;

			// parse object number and number of obects in section
			while (true)
			{
				this.m_parser.Lexer.SkipWhitespace();
				int nextByte = this.m_syntaxParser.Peek();
				if (nextByte < '0' || nextByte > '9')
				{
					break;
				}

				// get first object number
				bytesRead = this.m_parser.Lexer.ReadToken(parsingBuffer, out result);

				if (result != DatabaseTree.propStoreID)
				{
					return false;
				}

				int firstObjectNumber = (int)ProjectTable.ParseNumber(parsingBuffer, 0, bytesRead);

				// read number of objects in section
				bytesRead = this.m_parser.Lexer.ReadToken(parsingBuffer, out result);

				if (result != DatabaseTree.propStoreID)
				{
					return false;
				}

				int numObjects = (int)ProjectTable.ParseNumber(parsingBuffer, 0, bytesRead);

				// increase objects table size if needed
				this.EnsureObjectsTableSize(firstObjectNumber + numObjects);

				// parse xref table section
				for (int i = firstObjectNumber; i < firstObjectNumber + numObjects; i++)
				{
					// get object offset
					bytesRead = this.m_parser.Lexer.ReadToken(parsingBuffer, out result);

					if (result != DatabaseTree.propStoreID)
					{
						return false;
					}

					long objOffset = (long)ProjectTable.ParseNumber(parsingBuffer, 0, bytesRead);

					// read generation number
					bytesRead = this.m_parser.Lexer.ReadToken(parsingBuffer, out result);

					if (result != DatabaseTree.propStoreID)
					{
						return false;
					}

					int objGeneration = (int)ProjectTable.ParseNumber(parsingBuffer, 0, bytesRead);

					// read type letter
					bytesRead = this.m_parser.Lexer.ReadToken(parsingBuffer, out result);
					char type = (char)parsingBuffer[0];

					if (objOffset == 0 && objGeneration == 65535 && type == 'f' && i == 1)
					{
						i = 0;
					}

					// if object already exists (allocated by pervious version) skip it
					if (this.m_objectsTable[i] == null)
					{
						// create new object
						this.m_objectsTable[i] = new ToolboxEditor(objOffset, objGeneration, type);
					}
				}
			}

			// parse trailer

			// should be "trailer" token
			bytesRead = this.m_parser.Lexer.ReadToken(parsingBuffer, out result);

			if (result != DatabaseTree.windowEnabled)
			{
				return false;
			}

			bytesRead = this.m_parser.Lexer.ReadToken(parsingBuffer, out result);

			if (result != DatabaseTree.captionPosition)
			{
				return false;
			}

			PdfCosDictionary trailer = this.m_parser.ParseDictionary(parsingBuffer, 0L, 0);

			if (trailer == null)
			{
				return false;
			}

			// add trailer to trailers collection
			PdfCosStream trailerStream = trailer.ToStream();
			this.m_trailers.Add(trailerStream);

			return true;
		}

		internal bool ReadXRefStream(byte[] parsingBuffer)
		{
			bool res = false;
			PdfCosStream xrefStream = this.m_parser.ParseIndirectObject(parsingBuffer) as PdfCosStream;

			if (xrefStream != null)
			{
				this.m_documentTrailerLoaded = true;

				// add trailer to trailers collection
				this.m_trailers.Add(xrefStream);
				int objectsInStream = xrefStream.GetKeyValueAsInt("/Size", 0);
				this.EnsureObjectsTableSize(objectsInStream);

				if (xrefStream.ViewTextFile >= this.m_objectsTable.Length)
				{
					this.EnsureObjectsTableSize(xrefStream.ViewTextFile + 1);
				}

				// get entry size in 'W'
				PdfCosArray entryFields = xrefStream["/W"] as PdfCosArray;
				if (entryFields != null)
				{
					int field1Length = entryFields.GetElementAsInt(0);
					int field2Length = entryFields.GetElementAsInt(1);
					int field3Length = entryFields.GetElementAsInt(2);

					PdfBlockStream stm = xrefStream.DecodedStream as PdfBlockStream;

					// get 'Index' array
					PdfCosArray indexArray = xrefStream["/Index"] as PdfCosArray;
					if (indexArray == null)
					{
						// here assumed "Index" array is not there and objects are from [0...ObjCount] diapason.
						// http://www.adobe.com/content/dam/Adobe/en/devnet/acrobat/pdfs/PDF32000_2008.pdf - section 7.5.8.2
						res = this.ReadXRefStreamSubsection(stm, 0, objectsInStream, field1Length, field2Length, field3Length);
					}
					else
					{
						// get subsection list
						for (int subSectionIndex = 0; subSectionIndex < indexArray.Length; subSectionIndex += 2)
						{
							int startObjNumber = indexArray.GetElementAsInt(subSectionIndex);
							int numberOfObjInSubSection = indexArray.GetElementAsInt(subSectionIndex + 1);

							res = this.ReadXRefStreamSubsection(stm, startObjNumber, numberOfObjInSubSection, field1Length, field2Length, field3Length);
						}
					}
				}
			}

			return res;
		}

		internal bool ReadXRefStreamSubsection(PdfBlockStream stm, int startObjNumber, int numberOfObjInSubSection, int entryFieldType, int entryFieldOffest, int entryFiledRevision)
		{
			int i;
			int field1 = 0;
			int field2 = 0;
			int field3 = 0;
			for (int k = startObjNumber; k < startObjNumber + numberOfObjInSubSection; k++)
			{
				field2 = field1 = field3 = 0;
				for (i = 0; i < entryFieldType; i++)
				{
					field1 = (field1 << 8) + stm.ReadByte();
				}

				for (i = 0; i < entryFieldOffest; i++)
				{
					field2 = (field2 << 8) + stm.ReadByte();
				}

				for (i = 0; i < entryFiledRevision; i++)
				{
					field3 = (field3 << 8) + stm.ReadByte();
				}

				if (this.m_objectsTable[k] == null)
				{
					// http://www.adobe.com/content/dam/Adobe/en/devnet/acrobat/pdfs/PDF32000_2008.pdf - section 7.5.8.2
					int type = entryFieldType != 0 ? field1 : 1;
					char cType = '\0';
					switch (type)
					{
						case 0:
							cType = 'f';
							break;
						case 1:
							cType = 'n';
							break;
						case 2:
							cType = 'o';
							break;
					}

					long offset = entryFieldOffest != 0 ? field2 : 0;
					int rev = entryFiledRevision != 0 ? field3 : 0;
					this.m_objectsTable[k] = new ToolboxEditor(offset, rev, cType);
				}
			}

			return true;
		}

		internal PdfCosObject LoadObject(ProjectAttribute objRef, PdfSecurityHandler encProvider)
		{
			PdfCosObject res = null;
			long objNumber = objRef.ObjectNumber;
			if (objNumber > 0 && objNumber < this.m_objectsTable.Length)
			{
				ToolboxEditor xrefElement = this.m_objectsTable[objNumber];
				if (xrefElement != null)
				{
					res = xrefElement.CosObject;
					if (res == null)
					{
						char xrefType = xrefElement.ObjectType;
						switch (xrefType)
						{
							case 'n': //inUse
								{
									long pos = this.m_syntaxParser.Seek(xrefElement.Position, SeekOrigin.Begin);
									res = this.m_parser.ParseIndirectObject(this.m_buffer);

									// for streams read whole stream data into memeory and close stream
									if (res is PdfCosStream stream)
									{
										if (stream.DataOffset > 0)
                                        {
                                            // do not read the same stream twice
                                            if (stream.InternalStream == null)
                                            {
                                                if (stream[PdfNames.Length] is ProjectAttribute lengthRef)
                                                {
                                                    if (this.LoadObject(lengthRef, encProvider) is PdfCosNumber length)
                                                    {
                                                        long endOfFileGoToXRef = this.m_syntaxParser.Seek(stream.DataOffset, SeekOrigin.Begin);
                                                        stream.InternalStream = this.m_parser.ReadStreamData((int)length.Value, (int)stream.ViewTextFile, (int)stream.GenerationNumber, PdfStandardSecurityHandler.ForStream(encProvider, stream), this.m_buffer);
                                                    }
                                                }
                                            }
                                        }
									}

									break;
								}

							case 'o': //packed in object stream
								{
									ProjectAttribute objStmRef = new ProjectAttribute((int)xrefElement.Position, 0);

									// parse all objects
									PdfCosStream objectStream = this.LoadObject(objStmRef, encProvider) as PdfCosStream;
									this.LoadObjectStream(objectStream, (int)objNumber);

									res = this.m_objectsTable[objNumber].CosObject;

									// have to convert dictionary type to dictionary container type because it is used in enumeration function to find object by object number
									if (res is PdfCosDictionary objStmDict)
									{
										PdfCosDictionaryContainer dictContainer = new PdfCosDictionaryContainer(objStmDict);
										dictContainer.ViewTextFile = objNumber;
										dictContainer.OriginalObjectNumber = objNumber;
										this.m_objectsTable[objNumber].CosObject = dictContainer;
										res = dictContainer;
									}

									break;
								}

							case 'f': //free, set to null object
								res = PdfCosNull.OpenActivity;
								break;
						}

						xrefElement.CosObject = res;
					}
				}
			}

			return res;
		}

		private void LoadObjectStream(PdfCosStream objectStream, int objectStreamNumber)
		{
			int n = objectStream.GetKeyValueAsInt("/N", 0);
			int firstObjLength = objectStream.GetKeyValueAsInt("/First", 0);

			int[] objNumbers = new int[n];
			int[] offsets = new int[n];

			PdfBlockStream s = objectStream.DecodedStream as PdfBlockStream;
			BitmapAttribute p = new BitmapAttribute(s);

			DatabaseTree res = DatabaseTree.propStoreID;
			for (int i = 0; i < n; i++)
			{
				int num = p.Lexer.ReadToken(this.m_buffer, out res);

				if (res == DatabaseTree.propStoreID)
				{
					objNumbers[i] = (int)ProjectTable.ParseNumber(this.m_buffer, 0, num);
				}

				num = p.Lexer.ReadToken(this.m_buffer, out res);

				if (res == DatabaseTree.propStoreID)
				{
					offsets[i] = (int)ProjectTable.ParseNumber(this.m_buffer, 0, num);
				}
			}

			// now read objects
			long posAfterParse;
			for (int i = 0; i < n; i++)
			{
				if (objNumbers[i] < 1 || objNumbers[i] >= this.m_objectsTable.Length)
				{
					throw new PdfInvalidDataException(string.Format("Object {0} is out of range (1..{1})", objNumbers[i], this.m_objectsTable.Length - 1));
				}

				posAfterParse = s.Seek(firstObjLength + offsets[i], SeekOrigin.Begin);
				PdfCosObject obj = p.ParseObject(this.m_buffer, objNumbers[i]);

				if (this.m_objectsTable[objNumbers[i]].ObjectType == 'o')
				{
					// now store completely loaded object into xref table
					if (this.m_objectsTable[objNumbers[i]].Position == objectStream.ViewTextFile)
					{
						this.m_objectsTable[objNumbers[i]].CosObject = obj;
					}
				}
			}
		}

		internal void ResolveAllReferences()
		{
			// resolve all references of loaded objects
			for (int i = 0; i < this.m_objectsTable.Length; i++)
			{
				if (this.m_objectsTable[i] != null)
				{
					if (this.m_objectsTable[i].CosObject != null)
					{
						switch (this.m_objectsTable[i].CosObject.Type)
						{
							case PdfCosObjectType.Cos:
							case PdfCosObjectType.Dictionary:
								this.ResolveDictionaryReferences(this.m_objectsTable[i].CosObject as PdfCosDictionary);
								break;
							case PdfCosObjectType.Array:
								this.ResolveArrayReferences(this.m_objectsTable[i].CosObject as PdfCosArray);
								break;
						}
					}
				}
			}
		}

		private void ResolveDictionaryReferences(PdfCosDictionary dict)
		{
			foreach (string p in dict.Keys)
			{
				switch (dict[p].Type)
				{
					case PdfCosObjectType.IndirectReference:
						PdfCosObject child = this.LoadObject(dict[p] as ProjectAttribute, this.m_securityHandler);
						if (child == null)
						{
							child = PdfCosNull.OpenActivity;
						}

						// dereefrence and assign
						dict[p] = child;
						break;
					case PdfCosObjectType.Dictionary:
						this.ResolveDictionaryReferences(dict[p] as PdfCosDictionary);
						break;
					case PdfCosObjectType.Array:
						this.ResolveArrayReferences(dict[p] as PdfCosArray);
						break;
				}
			}
		}

		private void ResolveArrayReferences(PdfCosArray array)
		{
			for (int j = 0; j < array.Length; j++)
			{
				switch (array[j].Type)
				{
					case PdfCosObjectType.IndirectReference:
						PdfCosObject child = this.LoadObject(array[j] as ProjectAttribute, this.m_securityHandler);
						if (child == null)
						{
							child = PdfCosNull.OpenActivity;
						}

						array[j] = child;
						break;
					case PdfCosObjectType.Dictionary:
						this.ResolveDictionaryReferences(array[j] as PdfCosDictionary);
						break;
					case PdfCosObjectType.Array:
						this.ResolveArrayReferences(array[j] as PdfCosArray);
						break;
				}
			}
		}
        
		internal int GetPageIndex(long pageRef)
		{
			return this.m_pageTreeInconsistentNodesObjNumbers.IndexOf(pageRef);
		}

		internal PdfCosDictionary FindPage(int pageNumber)
		{
			if (pageNumber < 0 || pageNumber >= this.m_numberOfPages)
			{
				throw new System.ArgumentOutOfRangeException("pageNumber");
			}

			PdfCosDictionary pages = this.m_catalog[PdfNames.Pages] as PdfCosDictionary;
			PdfCosArray nodes = new PdfCosArray();
			nodes.Add(pages);

			int offset = 0;
			return this.FindPage(pages, pageNumber, ref offset);
		}

		private PdfCosDictionary FindPage(PdfCosDictionary node, int pageNumber, ref int offset)
		{
			// check for page subtype:
			// per PDF spec nodes whould have only Kids, Count and Type entries (8.3.1 Page Tree).
			// So search for node items.
			if (node.GetKeyValueAsString("/Type", "") == "/Page" || node[PdfNames.Kids] == null)
			{
				if (pageNumber == offset)
				{
					return node;
				}
			}

			int value = node.GetKeyValueAsInt("/Count", 1);
			if (pageNumber >= offset && pageNumber < offset + value)
			{
				PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
				if (kids == null)
				{
                    if (node[PdfNames.Kids] is ProjectAttribute kidsRef)
                    {
                        kids = this.LoadObject(kidsRef, this.m_securityHandler) as PdfCosArray;
                    }
                }

                if (kids == null)
				{
					// file is damaged...
					return null;
				}

				PdfCosDictionary kidDict = null;
				for (int i = 0; i < kids.Length; i++)
				{
					kidDict = kids[i] as PdfCosDictionary;
					if (kidDict == null)
					{
						// it is 'Lazy Loading' of dictionaries in array,
						// if dictionary is not pre-loaded the it will be a indirect object reference.
						// We need to lazy load it when it is required.
						if (kids[i] is ProjectAttribute objRef)
						{
							kidDict = this.LoadObject(objRef, this.m_securityHandler) as PdfCosDictionary;
						}
					}

					kidDict = this.FindPage(kidDict, pageNumber, ref offset);
					if (kidDict != null)
					{
						return kidDict;
					}
				}
			}
			else
			{
				// skip this branch
				offset += value;
			}

			return null;
		}
        
		private void ResolveReferences(PdfCosObject obj, bool ignoreKidsParentEntries = false)
		{
			Stack<PdfCosObject> indRefResolveStack = new Stack<PdfCosObject>();
			indRefResolveStack.Push(obj);

			Dictionary<PdfCosDictionaryContainer, bool> visitedList = new Dictionary<PdfCosDictionaryContainer, bool>();

			while (indRefResolveStack.Count > 0)
			{
				PdfCosObject current = indRefResolveStack.Pop();
				PdfCosObjectType currentType = current.Type;

				if (currentType == PdfCosObjectType.Cos || currentType == PdfCosObjectType.Dictionary)
				{
					if (current.Type == PdfCosObjectType.Cos)
					{
						if (ignoreKidsParentEntries)
						{
							(current as PdfCosDictionaryContainer).ViewTextFile = 0;
							(current as PdfCosDictionaryContainer).IsModified = true;
						}
					}

					// keep in mind: already resolved dictionaries can also have nested indirect references
					PdfCosDictionary dictObj = current as PdfCosDictionary;
					string[] keys = dictObj.Keys;

					for (int curKeyIndex = 0; curKeyIndex < keys.Length; curKeyIndex++)
					{
						current = dictObj[keys[curKeyIndex]];
						PdfCosObjectType curChildObjType = current.Type;

						// value could have several indirect referneces in pdf (used in many Datasources)
						if (curChildObjType == PdfCosObjectType.IndirectReference)
						{
							current = this.LoadObject(current as ProjectAttribute, this.m_securityHandler);
							if (current != null)
							{
	                            PdfCosObject origObj = dictObj[keys[curKeyIndex]];
	                            curChildObjType = current.Type;
								dictObj[keys[curKeyIndex]] = current;
								if (current.Type == PdfCosObjectType.Cos)
								{
									current = current as PdfCosDictionaryContainer;
									curChildObjType = PdfCosObjectType.Dictionary;

									// In some MS Word Generated PDF some kids have parent ref to Page.
									// We only need to preload only resolvable references. Page or Pages reference is not resolvble.
									string curDictType = (current as PdfCosDictionary).GetKeyValueAsString("/Type", "");
									if (curDictType == "/Page" || curDictType == "/Pages")
									{
										curChildObjType = PdfCosObjectType.IndirectReference;
										dictObj[keys[curKeyIndex]] = origObj;
									}
								}
							}
						}

						if (curChildObjType == PdfCosObjectType.Array || curChildObjType == PdfCosObjectType.Dictionary)
						{
							indRefResolveStack.Push(current);
						}
					}

					dictObj.IsModified = ignoreKidsParentEntries && dictObj.Type == PdfCosObjectType.Cos; // a renumbered clone must be written
				}
				else if (currentType == PdfCosObjectType.Array)
				{
					// value could have several inderect referneces in pdf (used in many Datasources)
					PdfCosArray currArray = current as PdfCosArray;
					for (int arrayElementIndex = 0; arrayElementIndex < currArray.Length; arrayElementIndex++)
					{
						current = currArray[arrayElementIndex];
						PdfCosObjectType curChildObjType = current.Type;
						if (curChildObjType == PdfCosObjectType.IndirectReference)
						{
							current = this.LoadObject(currArray[arrayElementIndex] as ProjectAttribute, this.m_securityHandler);
							if (current != null)
							{
								// In some PDF files there are pages that are in same /Array as illustrations and embedded files.
								// By dereferencing "rectangular" pattern we accedistally dereference particular page.
								// At the end our loop will keep on dereferencing page object, for example calling somepage.Next().Next(). ...
								// So we have to exclude cccurance of pages variable...
								if (current.Type == PdfCosObjectType.Cos)
								{
									if ((current as PdfCosDictionary).GetKeyValueAsString("/Type", "") != "/Page")
									{
										currArray[arrayElementIndex] = current;
										curChildObjType = PdfCosObjectType.Dictionary;
									}
								}
								else
								{
									curChildObjType = current.Type;
									currArray[arrayElementIndex] = current;
								}
							}
						}

						if (curChildObjType == PdfCosObjectType.Array || curChildObjType == PdfCosObjectType.Dictionary)
						{
							indRefResolveStack.Push(current);
						}
					}

					currArray.IsModified = false;
				}
			}

			visitedList.Clear();
		}

		/// <summary>
		/// Rebuilds the objects table by scanning the whole file for objects and trailers
		/// </summary>
		internal bool RebuildObjectsTable(long offset)
		{
			this.m_syntaxParser.Position = offset;
			long trailerOffsetValue = this.m_syntaxParser.Position;
			this.m_syntaxParser.Read(this.m_buffer, 0, 1024);
			this.m_syntaxParser.Position = trailerOffsetValue;

			// position of "%PDF-"
			byte[] pdfMarker = { (byte)'%', (byte)'P', (byte)'D', (byte)'F', (byte)'-' };

			int markerPos = StubType.IndexOf(this.m_buffer, 0, pdfMarker);

			// skip version.
			if (markerPos >= 0)
			{
				this.m_syntaxParser.Position = trailerOffsetValue + markerPos + 8;
			}

			PdfCosObject encrypt = null;
			PdfCosObject id = null;
			PdfCosObject root = null;
			PdfCosObject info = null;
			PdfCosObject prev = null;

			long tokenPosition = 0;
			long objNumber = 0;
			long maxObjNumber = 0;
			long gen = 0;
			long objOffset = 0;
			long lastNumberPosition = 0;
			List<long[]> bruteForceOffsets = new List<long[]>();
			int bytesRead = 0;

			DatabaseTree resultType;

			do
			{
				tokenPosition = this.m_syntaxParser.Position;
				bytesRead = this.m_parser.Lexer.ReadToken(this.m_buffer, out resultType);
				if (resultType == DatabaseTree.propStoreID)
				{
					// keep the last two numbers and their positions: "objNumber gen obj"
					objOffset = lastNumberPosition;
					objNumber = gen;
					lastNumberPosition = tokenPosition;
					gen = (int)ProjectTable.ParseNumber(this.m_buffer, 0, bytesRead);
				}

				if (resultType == DatabaseTree.propStoreInitialized)
				{
					// got it.
					long[] bruteForceOffsetsArr = {objNumber, gen, objOffset};
					bruteForceOffsets.Add(bruteForceOffsetsArr);

					if (objNumber > maxObjNumber)
					{
						maxObjNumber = objNumber;
					}

					PdfCosDictionary dict = this.ReadObjectDictionary(ref encrypt, ref id);

					if (dict != null)
					{
						if (dict.GetKeyValueAsString(PdfNames.Type, string.Empty) == "/XRef")
						{
							if (dict[PdfNames.Encrypt] != null)
							{
								encrypt = dict[PdfNames.Encrypt];
							}

							if (dict[PdfNames.ID] != null)
							{
								id = dict[PdfNames.ID];
							}

							if (dict[PdfNames.Root] != null)
							{
								root = dict[PdfNames.Root];
							}

							if (dict[PdfNames.Info] != null)
							{
								info = dict[PdfNames.Info];
							}

							if (dict[PdfNames.Prev] != null)
							{
								prev = dict[PdfNames.Prev];
							}

							PdfCosStream xrefStmContainerDict = new PdfCosStream();
							xrefStmContainerDict[PdfNames.Size] = new PdfCosNumber(maxObjNumber + 1);
							xrefStmContainerDict[PdfNames.Root] = root;
							xrefStmContainerDict[PdfNames.Encrypt] = encrypt;
							xrefStmContainerDict[PdfNames.Info] = info;
							xrefStmContainerDict[PdfNames.Prev] = prev;
							xrefStmContainerDict[PdfNames.ID] = id;
							this.m_trailers.Insert(0, xrefStmContainerDict);
						}
					}
				}

				if (resultType == DatabaseTree.captionPosition)
				{
					// trailer dictionary
					PdfCosDictionary trailerDict = this.m_parser.ParseDictionary(this.m_buffer, 0L, 0);

					if (trailerDict[PdfNames.Encrypt] != null)
					{
						encrypt = trailerDict[PdfNames.Encrypt];
					}

					if (trailerDict[PdfNames.ID] != null)
					{
						id = trailerDict[PdfNames.ID];
					}

					if (trailerDict[PdfNames.Root] != null)
					{
						root = trailerDict[PdfNames.Root];
					}

					if (trailerDict[PdfNames.Info] != null)
					{
						info = trailerDict[PdfNames.Info];
					}

					if (trailerDict[PdfNames.Prev] != null)
					{
						prev = trailerDict[PdfNames.Prev];
					}

					PdfCosStream trailerContainerDict = new PdfCosStream();
					trailerContainerDict[PdfNames.Size] = new PdfCosNumber(maxObjNumber + 1);
					trailerContainerDict[PdfNames.Root] = root;
					trailerContainerDict[PdfNames.Encrypt] = encrypt;
					trailerContainerDict[PdfNames.Info] = info;
					trailerContainerDict[PdfNames.Prev] = prev;
					trailerContainerDict[PdfNames.ID] = id;
					this.m_trailers.Insert(0, trailerContainerDict);
				}

				if (resultType == DatabaseTree.urlHandle)
				{
					int x = this.m_syntaxParser.ReadByte();
				}
			} while (resultType != DatabaseTree.keywords);

			this.EnsureObjectsTableSize(maxObjNumber + 1);
			for (int i = 0; i < bruteForceOffsets.Count; i++)
			{
				long[] items = bruteForceOffsets[i];
				objNumber = items[0];
				gen = items[1];
				objOffset = items[2];
				this.m_objectsTable[objNumber] = new ToolboxEditor(objOffset, (int)gen, 'n');
			}

			// add FreeEntry...
			this.m_objectsTable[0] = new ToolboxEditor(0, 65536, 'f');

			return true;
		}

		/// <summary>
		/// Reads the object that follows an 'obj' keyword and skips its stream data.
		/// </summary>
		/// <returns>The object dictionary or null.</returns>
		/// <param name="encrypt">Encrypt entry of a cross reference stream.</param>
		/// <param name="id">ID entry of a cross reference stream.</param>
		private PdfCosDictionary ReadObjectDictionary(ref PdfCosObject encrypt, ref PdfCosObject id)
		{
			DatabaseTree parseResultType;

			// read token
			long streamLength = 0;
			long streamPos = 0;
			PdfCosDictionary dict = null;

			int bytesRead = this.m_parser.Lexer.ReadToken(this.m_buffer, out parseResultType);

			// if it's a dictionary then do your thing
			if (parseResultType == DatabaseTree.captionPosition)
			{
				dict = this.m_parser.ParseDictionary(this.m_buffer, 0L, 0);
				if (dict == null)
				{
					throw new PdfInvalidDataException("Cannot parse dictionary.");
				}

				if (dict.GetKeyValueAsString("/Type", string.Empty) == "/XRef")
				{
					// need Encrypt id to decrypt encrypt dictionary
					if (dict[PdfNames.Encrypt] != null)
					{
						encrypt = dict[PdfNames.Encrypt];
					}

					if (dict[PdfNames.ID] != null)
					{
						id = dict[PdfNames.ID];
					}
				}

				streamLength = dict.GetKeyValueAsInt("/Length", 0);
				if (streamLength == 0 && dict[PdfNames.Length] is ProjectAttribute)
				{
					// assume length is 1, as stream must be terminated by CRLF
					streamLength += 1;
				}
			}

			while (parseResultType != DatabaseTree.managerLength && parseResultType != DatabaseTree.dataAvailable && parseResultType != DatabaseTree.urlHandle && parseResultType != DatabaseTree.keywords)
			{
				bytesRead = this.m_parser.Lexer.ReadToken(this.m_buffer, out parseResultType);
			}

			// at the end of "stream" keyword after CR and LF bytes.
			if (parseResultType == DatabaseTree.managerLength)
			{
				int c = this.m_syntaxParser.ReadByte();
				if (c == 0x0d)
				{
					c = this.m_syntaxParser.Peek();

					if (c == 0x0a)
					{
						int ccc = this.m_syntaxParser.ReadByte();
					}
				}

				// remember position of content
				streamPos = this.m_syntaxParser.Position;

				if (streamLength > 0)
				{
					// we have correct length
					this.m_syntaxParser.Position = streamPos + streamLength;
					this.m_parser.Lexer.ReadToken(this.m_buffer, out parseResultType);

					// it they don't match then calculate actual length
					if (parseResultType != DatabaseTree.nextValues)
					{
						this.m_syntaxParser.Position = streamPos;

						// look for endstream
						byte[] endstream = { (byte)'e', (byte)'n', (byte)'d', (byte)'s', (byte)'t', (byte)'r', (byte)'e', (byte)'a', (byte)'m' };

						byte[] endobj = { (byte)'e', (byte)'n', (byte)'d', (byte)'o', (byte)'b', (byte)'j' };

						int length = endobj.Length;

						int bytesRead1 = this.m_syntaxParser.Read(this.m_buffer, 0, length);

						while (!StubType.BytesEqual(this.m_buffer, 0, endstream, 0, length)
								&& !StubType.BytesEqual(this.m_buffer, 0, endobj, 0, length))
						{
							int nextByte = this.m_syntaxParser.ReadByte();

							if (nextByte == -1)
							{
								break;
							}

							for (int ii = 0; ii < length - 1; ii++)
							{
								this.m_buffer[ii] = this.m_buffer[ii + 1];
							}

							this.m_buffer[length - 1] = (byte)nextByte;
						}

						// at this position we have 'endstream' or 'endobj' keyword
						streamLength = this.m_syntaxParser.Position - streamPos - length;
					}
				}
			}

			return dict;
		}

		/// <summary>
		/// Gets the document catalog from the objects table
		/// </summary>
		internal void LoadCatalogFromObjectsTable()
		{
			// get root dictionary
			if (this.m_trailers[0][PdfNames.Root] is ProjectAttribute rootRef)
			{
				ToolboxEditor xrefResource = this.m_objectsTable[rootRef.ObjectNumber];

				this.m_catalog = new PluginManager(xrefResource.CosObject as PdfCosDictionary);
			}
		}
	}
}
