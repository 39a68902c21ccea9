/*
 * Shares one ConfigFile across the process through static methods and raises a change event after
 * each write. Create must run once before any other call. A second Create throws, and any call
 * made before it fails on the null instance. Reads and Save pass straight through to the file
 * object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Grand
{
	public static class ConfigKeeper
	{
		private static ConfigFile Config;
		private static ConfigKeeperValueChange valueChangeHandler;
		public static event ConfigKeeperValueChange ValueChange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// Lock-free subscribe: combine with the current handler list and publish it with
				// CompareExchange. If another thread replaced the list in between, the loop
				// retries, so no concurrent subscription is lost.
				ConfigKeeperValueChange configKeeperValueChange = ConfigKeeper.valueChangeHandler;
				ConfigKeeperValueChange configKeeperValueChange2;
				do
				{
					configKeeperValueChange2 = configKeeperValueChange;
					ConfigKeeperValueChange value2 = (ConfigKeeperValueChange)Delegate.Combine(configKeeperValueChange2, value);
					configKeeperValueChange = Interlocked.CompareExchange<ConfigKeeperValueChange>(ref ConfigKeeper.valueChangeHandler, value2, configKeeperValueChange2);
				}
				while (configKeeperValueChange != configKeeperValueChange2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				// Same retry loop as add, using Delegate.Remove instead of Combine.
				ConfigKeeperValueChange configKeeperValueChange = ConfigKeeper.valueChangeHandler;
				ConfigKeeperValueChange configKeeperValueChange2;
				do
				{
					configKeeperValueChange2 = configKeeperValueChange;
					ConfigKeeperValueChange value2 = (ConfigKeeperValueChange)Delegate.Remove(configKeeperValueChange2, value);
					configKeeperValueChange = Interlocked.CompareExchange<ConfigKeeperValueChange>(ref ConfigKeeper.valueChangeHandler, value2, configKeeperValueChange2);
				}
				while (configKeeperValueChange != configKeeperValueChange2);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ConfigKeeper()
		{
			eubSsbdK97gmqXthiQ.eUc9bjVI2hakELayvm.i1VTZkczkLxDx();
			Config = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Create(string fileName)
		{
			if (Config != null)
			{
				throw new ArithmeticException(Resources.StringTable.GetString(6350));
			}
			Config = new ConfigFile(fileName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Save()
		{
			Config.Save();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetValue<T>(string key, T value)
		{
			Config.SetValue(key, value);
			// Handlers run after the write and get the key and the value as passed. They run even
			// when the value was unchanged or its element was removed.
			if (ConfigKeeper.valueChangeHandler != null)
			{
				ConfigKeeper.valueChangeHandler(key, value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetValues<T>(string key, IList<T> values)
		{
			Config.SetValues(key, values);
			if (ConfigKeeper.valueChangeHandler != null)
			{
				// Handlers receive the list object itself, not the strings that were stored.
				ConfigKeeper.valueChangeHandler(key, values);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T GetValue<T>(string key, T defaultValue)
		{
			return Config.GetValue(key, defaultValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T[] GetValues<T>(string key, T[] defaultValue)
		{
			return Config.GetValues(key, defaultValue);
		}
	}
}
