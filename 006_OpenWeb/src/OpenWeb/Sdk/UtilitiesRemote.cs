/*
 * Builds CRLF-separated text reports on .NET Remoting state and on the running process, for
 * diagnostics. Each method reads global state directly from ChannelServices,
 * RemotingConfiguration, Process or Environment and returns a newly built string. The class keeps
 * no state of its own, so the methods can be called in any order. Ping is the only method that
 * builds on another: it appends the InfoCurrentProcess report when the call context carries an
 * identity.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Security.Principal;
using System.Diagnostics;
using System.Text;

namespace OpenWeb.Sdk
{
	/// <summary>
	/// UtilitiesRemote provide miscelaneous remoting utilitiy operations.
	/// </summary>
	public static class UtilitiesRemote
	{
		/// <summary>Get an info string about the registered channels</summary>
		/// <returns>Info string about regestered channels.</returns>
		public static string InfoRegisteredChannels()
		{
			string  strInfo = "Info Registered Channels:\r\n";
			// Walks every channel registered in the current application domain; when none are
			// registered, only the heading line is returned.
			foreach(IChannel iChannel in ChannelServices.RegisteredChannels)
			{
				strInfo += string.Format("  Name: {0}\r\n", iChannel.ChannelName);
				strInfo += string.Format("    Priority: {0}\r\n", iChannel.ChannelPriority);
			}

			return strInfo;
		}

		/// <summary>Get an info string about the RemotingConfiguration</summary>
		/// <returns>Info string about remoting configuration.</returns>
		public static string InfoRemotingConfiguration()
		{
			string strInfo = "Info Remoting Configuration:\r\n";

			// These three values come from the static RemotingConfiguration, so they describe the
			// current application domain rather than any remote one.
			strInfo += string.Format("  ProcessId: {0}\r\n", RemotingConfiguration.ProcessId);
			strInfo += string.Format("  ApplicationName: {0}\r\n", RemotingConfiguration.ApplicationName);
			strInfo += string.Format("  ApplicationId: {0}\r\n", RemotingConfiguration.ApplicationId);

			strInfo += "  RegisteredWellKnownClientTypes\r\n";
			// Each of the four sections below prints its heading even when its registration array
			// is empty, so the report always keeps the same section layout.
			foreach(WellKnownClientTypeEntry clientEntry in RemotingConfiguration.GetRegisteredWellKnownClientTypes())
			{
				strInfo += string.Format("    AssemblyName: {0}\r\n", clientEntry.AssemblyName);
				strInfo += string.Format("    ApplicationUrl: {0}\r\n", clientEntry.ApplicationUrl);
				strInfo += string.Format("    ObjectUrl: {0}\r\n", clientEntry.ObjectUrl);
				strInfo += string.Format("    ObjectType: {0}\r\n", clientEntry.ObjectType);
				strInfo += string.Format("    TypeName: {0}\r\n", clientEntry.TypeName);
			}

			strInfo += "  RegisteredActivatedClientTypes\r\n";
			foreach(ActivatedClientTypeEntry clientEntry in RemotingConfiguration.GetRegisteredActivatedClientTypes())
			{
				strInfo += string.Format("    AssemblyName: {0}\r\n", clientEntry.AssemblyName);
				strInfo += string.Format("    ApplicationUrl: {0}\r\n", clientEntry.ApplicationUrl);
				strInfo += string.Format("    ObjectType: {0}\r\n", clientEntry.ObjectType);
				strInfo += string.Format("    TypeName: {0}\r\n", clientEntry.TypeName);
			}

			strInfo += "  RegisteredWellKnownServiceTypes\r\n";
			foreach(WellKnownServiceTypeEntry serviceEntry in RemotingConfiguration.GetRegisteredWellKnownServiceTypes())
			{
				strInfo += string.Format("    AssemblyName: {0}\r\n", serviceEntry.AssemblyName);
				strInfo += string.Format("    ObjectUri: {0}\r\n", serviceEntry.ObjectUri);
				strInfo += string.Format("    ObjectType: {0}\r\n", serviceEntry.ObjectType);
				strInfo += string.Format("    TypeName: {0}\r\n", serviceEntry.TypeName);
				strInfo += string.Format("    Mode: {0}\r\n", serviceEntry.Mode);
			}

			strInfo += "  RegisteredActivatedServiceTypes\r\n";
			foreach(ActivatedServiceTypeEntry serviceEntry in RemotingConfiguration.GetRegisteredActivatedServiceTypes())
			{
				strInfo += string.Format("    AssemblyName: {0}\r\n", serviceEntry.AssemblyName);
				strInfo += string.Format("    ObjectType: {0}\r\n", serviceEntry.ObjectType);
				strInfo += string.Format("    TypeName: {0}\r\n", serviceEntry.TypeName);
			}

			return strInfo;
		}

		/// <summary>Get an info string about the configured channels</summary>
		/// <returns>Info string about configured channels.</returns>
		public static string InfoConfiguredChannels()
		{
			string  strInfo;
			strInfo = "Configured Channels:\r\n";

			foreach(IChannel chan in ChannelServices.RegisteredChannels)
			{
				strInfo += string.Format("Registered channel: {0}\r\n", chan.ChannelName);
				// Only IPC channels are inspected for URIs; any other channel type, such as an
				// HTTP channel, gets a single note line instead.
				if(chan is IpcChannel)
				{
					if(((IpcChannel)chan).ChannelData != null)
					{
						//
						//  This only gives us the current, not all that are being served.
						//
						ChannelDataStore cds;
						// The direct cast assumes ChannelData is a ChannelDataStore; any other
						// type would raise an InvalidCastException here and abort the whole
						// report.
						cds = (ChannelDataStore)((IpcChannel)chan).ChannelData;
						foreach(string strURL in cds.ChannelUris)
						{
							strInfo += string.Format("  URI: {0}\r\n", strURL);
						}
					}
					else
					{
						strInfo += "  No Channel Data\r\n";
					}
				}
				else
				{
					strInfo += "No IpcChannel data store\r\n";
				}
			}

			return strInfo;
		}

		/// <summary>Get an info string about the current process</summary>
		/// <returns>Info string about the current process.</returns>
		public static string InfoCurrentProcess()
		{
			// Collects the process id, machine, user, OS and runtime versions, main module,
			// command line and environment into one tab-indented block.
			Process thisProc = Process.GetCurrentProcess();
			StringBuilder sb = new StringBuilder("Info Current Process:\r\n");
			sb.AppendFormat("\tProcessId: {0}\r\n", thisProc.Id);
			sb.AppendFormat("\tMachine: {0}\r\n", Environment.MachineName);
			sb.AppendFormat("\tUserDomain: {0}\r\n", Environment.UserDomainName);
			sb.AppendFormat("\tUserName: {0}\r\n", Environment.UserName);
			sb.AppendFormat("\tVersion: {0}\r\n", Environment.OSVersion.VersionString);
			sb.AppendFormat("\tCLR Version: {0}\r\n", Environment.Version);
			sb.AppendFormat("\tMainModuleName: {0}\r\n", thisProc.MainModule.ModuleName);
			sb.Append("\tCommand line args:\r\n");
			// Each argument is wrapped in quotes so that empty values or values containing spaces
			// stay visible; the first entry is the program name.
			foreach(string a in Environment.GetCommandLineArgs())
				sb.AppendFormat("\t\t\"{0}\"\r\n", a);

			IDictionary envData = Environment.GetEnvironmentVariables();
			sb.Append("\tEnviromental Values:\r\n");
			// Variables appear in the dictionary's enumeration order, which is not sorted, so two
			// reports from the same process can list them differently.
			foreach(DictionaryEntry var in envData)
				sb.AppendFormat("\t\t\"{0}\" = \"{1}\"\r\n", var.Key, var.Value);	

			return sb.ToString();
		}

		/// <summary>Provides ping behavior to the service.</summary>
		/// <returns>Returns a string with status information of the service.</returns>
		public static string Ping()
		{
			string  strInfo;
			strInfo = "Ping:\r\n";
			//
			//  Try to get the username out of the data store
			//
			IIdentity iPrinc = CallContext.GetData("__remotePrinciple") as IIdentity;
			// The 'as' cast yields null both when the call-context slot is empty and when it holds
			// a non-IIdentity object, so both cases take the no-authentication branch.
			if(iPrinc != null)
			{
				strInfo += string.Format("Authenticated user: {0}, {1}\r\n", iPrinc.Name, iPrinc.AuthenticationType.ToString());
				//
				//  Append the current process data, for an authenticated caller only.
				//
				strInfo += InfoCurrentProcess();
			}
			else
			{
				strInfo += "No authentication\r\n";
			}

			return strInfo;
		}
	}
}
