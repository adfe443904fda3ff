/*
 * Describes one downloadable update item: its name, version, type, brand, size, hashes, nested
 * items still to download and the shared archives it requires. LoadFileContent finds the item's
 * release notes in a ReleaseNotes folder under IQuoteContext.LibPath. Tipo decides whether the
 * version is part of the file name. The requested language is tried first, then en-GB, and if
 * neither exists a warning text is returned. Both constructors give the list properties empty
 * instances, so callers can add to them at once.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.IO;
namespace velsaVex.DataExchange
{
    public class FileAggiornamento
    {
        /// <summary>
        /// Starts every list property as an empty list and Scaricato as false, so a freshly built
        /// item has no null collections.
        /// </summary>
        public FileAggiornamento()
        {
            ElementiDaScaricare = new List<FileAggiornamento>();
            Scaricato = false;
            Hash = new List<string>();
            ArchiviComuniRichiesti = new List<ArchivioComune>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the lists already exist before the
        /// supplied values are assigned.
        /// </summary>
        public FileAggiornamento(string nomeFile, Brand marchio, List<string> hash, string versione) : this()
        {
            NomeFile = nomeFile;
            this.marchio = marchio;
            // Passing null for hash keeps the empty list created by this(), so Hash is not null
            // right after construction.
            Hash = hash ?? Hash;
            Versione = versione;
        }

        public string NomeFile { get; set; }        
        public string Versione { get; set; }
        /// <summary>
        /// Child update items of the same type, which lets an update form a tree of downloads.
        /// </summary>
        public List<FileAggiornamento> ElementiDaScaricare { get; set; }
        public TipoFileAggiornamento Tipo { get; set; }
        public string Descrizione { get; set; }
        public DateTime? Data { get; set; }
        public bool Scaricato { get; set; }
        public bool Selezionato { get; set; }
        public Brand marchio { get; set; }
        public long dimensione { get; set; }
        public List<string> Hash { get; set; }
        public int VersioneCorrente { get; set; }
        public byte[] Logo { get; set; }
        public bool OnVodafoneStation { get; set; }
        /// <summary>
        /// Shared archives this item depends on; starts empty and is filled by callers.
        /// </summary>
        public List<ArchivioComune> ArchiviComuniRichiesti { get; set; }

        /// <summary>
        /// Returns the release-notes text for this item in the language given by idiom, a suffix
        /// appended to the file name. For any Tipo without a case below it returns an empty string.
        /// Errors thrown by File.ReadAllText are not caught here and reach the caller.
        /// </summary>
        internal string LoadFileContent(string idiom)
        {
            string descrizioneversione = "";

            string pathposizioneRelativaFileExe = velsaVex.DAL.IQuoteContext.LibPath;
            string siglalingua = "";
            // Only an empty name is rejected here. The error is written to the data-exchange log
            // and the empty result tells the caller no notes were loaded.
            if (NomeFile == "")
            {
                DataExchangeWriteLog Log = new DataExchangeWriteLog();

                Log.ProcessName = "Aggiornamento";
                Log.ErrorMessage = "Nome file non impostato";
                Log.WriteLogEntry();

                return "";
            }

            // Two name patterns are used. Versioned types build NomeFile_Versione_idiom, so
            // NomeFile "Setup", Versione "2.1" and idiom "it-IT" look for
            // LibPath/ReleaseNotes/Setup_2.1_it-IT and then Setup_2.1_en-GB. Unversioned types
            // build NomeFile_idiom, which gives Setup_it-IT and then Setup_en-GB.
            switch (Tipo)
            {
                case TipoFileAggiornamento.SoftwareBackOffice:
                    siglalingua = NomeFile + "_" + Versione + "_" + idiom;
                    siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                    // The localized file wins whenever it exists; the en-GB file is read only when
                    // it is absent.
                    if (File.Exists(siglalingua))
                    {
                        descrizioneversione = File.ReadAllText(siglalingua);
                    }
                    else
                    {
                        siglalingua = NomeFile + "_" + Versione + "_en-GB";
                        siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                        if (File.Exists(siglalingua))
                        {
                            descrizioneversione = File.ReadAllText(siglalingua);
                        }
                        else
                        {
                            // A missing notes file yields a readable warning instead of an
                            // exception, so the caller always gets some text for this type.
                            descrizioneversione = string.Format("Warning: release notes for {0} Version {1} were not present in the download package", NomeFile, Versione);
                        }
                    }
                    break;
                // CAD and Revit notes omit the version from the file name, so one notes file
                // serves every version of the item. The warning text still includes Versione.
                case TipoFileAggiornamento.SoftwareCAD:
                case TipoFileAggiornamento.SoftwareRevit:
                    siglalingua = NomeFile + "_" + idiom;
                    siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                    if (File.Exists(siglalingua))
                    {
                        descrizioneversione = File.ReadAllText(siglalingua);
                    }
                    else
                    {
                        siglalingua = NomeFile + "_en-GB";
                        siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                        if (File.Exists(siglalingua))
                        {
                            descrizioneversione = File.ReadAllText(siglalingua);
                        }
                        else
                        {
                            descrizioneversione = string.Format("Warning: release notes for {0} Version {1} were not present in the download package", NomeFile, Versione);
                        }
                    }
                    break;
                // OEM CAD items use the same unversioned pattern and en-GB fallback as the CAD and
                // Revit case.
                case TipoFileAggiornamento.SoftwareCAD_OEM:
                    siglalingua = NomeFile + "_" + idiom;
                    siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                    if (File.Exists(siglalingua))
                    {
                        descrizioneversione = File.ReadAllText(siglalingua);
                    }
                    else
                    {
                        siglalingua = NomeFile + "_en-GB";
                        siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                        if (File.Exists(siglalingua))
                        {
                            descrizioneversione = File.ReadAllText(siglalingua);
                        }
                        else
                        {
                            descrizioneversione = string.Format("Warning: release notes for {0} Version {1} were not present in the download package", NomeFile, Versione);
                        }
                    }
                    break;
                // Client software uses the versioned pattern, so each version needs its own notes
                // file per language.
                case TipoFileAggiornamento.SoftwareClient:
                    siglalingua = NomeFile + "_" + Versione + "_" + idiom;
                    siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                    if (File.Exists(siglalingua))
                    {
                        descrizioneversione = File.ReadAllText(siglalingua);
                    }
                    else
                    {
                        siglalingua = NomeFile + "_" + Versione + "_en-GB";
                        siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                        if (File.Exists(siglalingua))
                        {
                            descrizioneversione = File.ReadAllText(siglalingua);
                        }
                        else
                        {
                            descrizioneversione = string.Format("Warning: release notes for {0} Version {1} were not present in the download package", NomeFile, Versione);
                        }
                    }
                    break;
                // Live update items follow the same versioned lookup and fallback as client
                // software.
                case TipoFileAggiornamento.SoftwareLiveUpdate:
                    siglalingua = NomeFile + "_" + Versione + "_" + idiom;
                    siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                    if (File.Exists(siglalingua))
                    {
                        descrizioneversione = File.ReadAllText(siglalingua);
                    }
                    else
                    {
                        siglalingua = NomeFile + "_" + Versione + "_en-GB";
                        siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                        if (File.Exists(siglalingua))
                        {
                            descrizioneversione = File.ReadAllText(siglalingua);
                        }
                        else
                        {
                            descrizioneversione = string.Format("Warning: release notes for {0} Version {1} were not present in the download package", NomeFile, Versione);
                        }
                    }
                    break;
                // Alerts use the unversioned pattern: Alert_name plus the language suffix, with
                // en-GB as the fallback.
                case TipoFileAggiornamento.Alert:
                    siglalingua = NomeFile + "_" + idiom;
                    siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                    if (File.Exists(siglalingua))
                    {
                        descrizioneversione = File.ReadAllText(siglalingua);
                    }
                    else
                    {
                        siglalingua = NomeFile + "_en-GB";
                        siglalingua = Path.Combine(pathposizioneRelativaFileExe, "ReleaseNotes", siglalingua);

                        if (File.Exists(siglalingua))
                        {
                            descrizioneversione = File.ReadAllText(siglalingua);
                        }
                        else
                        {
                            descrizioneversione = string.Format("Warning: release notes for {0} Version {1} were not present in the download package", NomeFile, Versione);
                        }
                    }
                    break;
                // Any other type reads no file and leaves the result as the empty string it
                // started with.
                default:
                    break;
            }

            return descrizioneversione;
        }
    }
}
