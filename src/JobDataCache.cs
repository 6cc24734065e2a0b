/*
 * Static registry of job design templates keyed by id, plus a list of live Job instances.
 * RefreshAllTemplates re-points each registered job's data to the current template for its id.
 * Every such id must already have been stored with SetData, or the refresh throws. The two Dispose
 * methods clear the templates and the instance list separately.
 */
using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage {
	public static class JobDataCache {
		static Dictionary<string, JobDesignData> jobData = new Dictionary<string, JobDesignData>();
		static List<Job> jobsByOrder = new List<Job>();
        
		public static void SetData(JobDesignData data) {
			// Assigning by key replaces an existing template with the same id instead of throwing.
			jobData[data.id] = data;
		}

		public static JobDesignData GetData(string identifier) {
			JobDesignData data;
			if (jobData.TryGetValue(identifier, out data)) {
				return data;
			}
			
			// A missing id is logged and then thrown as an Exception, so callers never receive
			// null.
			DLogger.Error(856, "Could not hook up job to jobtype, id: " + identifier);
			throw new Exception("Could not figure out an appropriate job design type for id:" + identifier);
		}

		public static void AddJob(Job job) {
			jobsByOrder.Add(job);
		}

		public static void RemoveJob(Job job) {
			jobsByOrder.Remove(job);
		}
		
		public static void RefreshAllTemplates() {
			// If any registered job's id has no template, GetData throws and the remaining jobs
			// are left unrefreshed.
			foreach (var job in jobsByOrder) {
				string id = job.data.id;
				job.data = JobDataCache.GetData(id);
			}
		}

		public static void DisposeTemplates() {
			jobData.Clear();
		}

		public static void DisposeInstances() {
			jobsByOrder.Clear();
		}
	}
}
