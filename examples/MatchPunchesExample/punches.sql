-- Sample data for the example: a company that matches punches up to 600 minutes apart, and an
-- in punch at 08:00 and an out punch at 16:30 for employee E1.
INSERT INTO Company_T (Name, MatchPunchesThreshold, ArchiveMatchedPunches, AutoDeleteDuplicates, DuplicateIncludeJob,
  DuplicateIncludePhase, DuplicateIncludeCostCode, DuplicateIncludeUnits, COther5, ByPassGenerateDataQuest,
  PeriodBasedOnDateOut, ApplySubsistencePolicy, UsePunchRounding, ModDate)
VALUES ('Example', 600, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, '2024-03-04 00:00:00');
INSERT INTO Data_TimeCards_T (EmployeeID, PunchType, DateIn, TimeIn, RealTimeIn, DateOut, TimeOut, RealTimeOut,
  IsAutoLunch, SkipAutoLunch, Archived, ApprovalL1, ApprovalL2, JobProduction, PhaseProduction, CostCodeProduction,
  IsExported, IsManualEntry, IsAccrued, isExport, EmployeeActive, isAllocated, WeatherDay, AvailableToWork, isLocked,
  IsEdited, ModDate)
VALUES ('E1', 'I', '2024-03-04 00:00:00', '2024-03-04 08:00:00', '2024-03-04 08:00:00', NULL, NULL, NULL,
  0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, '2024-03-04 08:00:00'),
       ('E1', 'O', NULL, NULL, NULL, '2024-03-04 00:00:00', '2024-03-04 16:30:00', '2024-03-04 16:30:00',
  0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, '2024-03-04 16:30:00');
