-- The device id database (ORMAccessDeviceId). Starts empty: InsertDeviceId writes row 1 once,
-- UpdateDeviceId and GetDeviceId read and change it.
CREATE TABLE tbl_device_id (
    id INTEGER PRIMARY KEY,
    device_id TEXT
);
