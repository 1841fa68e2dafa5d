using System;
using Brarelio.Common.Api.Interface;

namespace Brarelio.App.Shopfloor.Api.Interface.Container
{
    /// <summary>
    /// Data object which carries the status.
    /// </summary>
    /// <typeparam name="TData">Type of the data.</typeparam>
    public class StatusData<TData>
    {
        /// <summary>
        /// Gets the data.
        /// </summary>
        public TData Data { get; }

        /// <summary>
        /// Gets the data status.
        /// </summary>
        public DataStatusType Status { get; }

        /// <summary>
        /// Constructor for <see cref="StatusData{TData}" />
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="status">The data status.</param>
        public StatusData(TData data, DataStatusType status)
        {
            Data = data;
            Status = status;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // A null Data leaves its type name and text empty.
            return Status + " " + Data?.GetType().Name + ": " + Data?.ToString();
        }
    }
}
